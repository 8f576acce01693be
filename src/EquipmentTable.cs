/*
 * Declares the table class for EquipmentRow records by deriving from StaticTable.
 */
using System.Collections.Generic;

 public class EquipmentTable : StaticTable<EquipmentRow>
 {
      private void dummy() 
    { 
        Dictionary <uint, EquipmentRow> dic = new Dictionary <uint, EquipmentRow>(); 
        dic.Clear(); 
    }
 }
