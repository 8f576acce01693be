/*
 * Declares the table class for AutoName1Row records by deriving from StaticTable.
 */
using System.Collections.Generic;

 public class AutoName1Table : StaticTable<AutoName1Row>
 {
      private void dummy() 
    { 
        Dictionary <uint, AutoName1Row> dic = new Dictionary <uint, AutoName1Row>(); 
        dic.Clear(); 
    }
 }
