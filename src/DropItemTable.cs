/*
 * Declares the table class for DropItemRow records by deriving from StaticTable.
 */
using System.Collections.Generic;

 public class DropItemTable : StaticTable<DropItemRow>
 {
      private void dummy() 
    { 
        Dictionary <uint, DropItemRow> dic = new Dictionary <uint, DropItemRow>(); 
        dic.Clear(); 
    }
 }
