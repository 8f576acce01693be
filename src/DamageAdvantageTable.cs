/*
 * Declares the table class for DamageAdvantageRow records by deriving from StaticTable.
 */
using System.Collections.Generic;

 public class DamageAdvantageTable : StaticTable<DamageAdvantageRow>
 {
      private void dummy() 
    { 
        Dictionary <uint, DamageAdvantageRow> dic = new Dictionary <uint, DamageAdvantageRow>(); 
        dic.Clear(); 
    }
 }
