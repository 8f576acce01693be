/*
 * Declares the table class for ExchangeRow records by deriving from StaticTable.
 */
using System.Collections.Generic;

 public class ExchangeTable : StaticTable<ExchangeRow>
 {
      private void dummy() 
    { 
        Dictionary <uint, ExchangeRow> dic = new Dictionary <uint, ExchangeRow>(); 
        dic.Clear(); 
    }
 }
