/*
 * Declares the table class for EquipmentAdvanceRow records by deriving from StaticTable.
 */
using System.Collections.Generic;

 public class EquipmentAdvanceTable : StaticTable<EquipmentAdvanceRow>
 {
      private void dummy() 
    { 
        Dictionary <uint, EquipmentAdvanceRow> dic = new Dictionary <uint, EquipmentAdvanceRow>(); 
        dic.Clear(); 
    }
 }
