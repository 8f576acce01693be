/*
 * Declares the table class for AutoName3Row records by deriving from StaticTable.
 */
using System.Collections.Generic;

 public class AutoName3Table : StaticTable<AutoName3Row>
 {
      private void dummy() 
    { 
        Dictionary <uint, AutoName3Row> dic = new Dictionary <uint, AutoName3Row>(); 
        dic.Clear(); 
    }
 }
