/*
 * Declares the table class for AutoName2Row records by deriving from StaticTable.
 */
using System.Collections.Generic;

 public class AutoName2Table : StaticTable<AutoName2Row>
 {
      private void dummy() 
    { 
        Dictionary <uint, AutoName2Row> dic = new Dictionary <uint, AutoName2Row>(); 
        dic.Clear(); 
    }
 }
