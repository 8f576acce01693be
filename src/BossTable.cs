/*
 * Declares the table class for BossRow records, deriving from StaticTable.
 */
using System.Collections.Generic;

 public class BossTable : StaticTable<BossRow>
 {
      private void dummy() 
    { 
        Dictionary <uint, BossRow> dic = new Dictionary <uint, BossRow>(); 
        dic.Clear(); 
    }
 }
