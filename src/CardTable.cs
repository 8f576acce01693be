/*
 * Declares the table class for CardRow records, deriving from StaticTable.
 */
using System.Collections.Generic;

 public class CardTable : StaticTable<CardRow>
 {
      private void dummy() 
    { 
        Dictionary <uint, CardRow> dic = new Dictionary <uint, CardRow>(); 
        dic.Clear(); 
    }
 }
