/*
 * Declares the zone table as a StaticTable holding ZoneRow rows.
 */
using System.Collections.Generic;

 public class ZoneTable : StaticTable<ZoneRow>
 {
      private void dummy() 
    { 
        Dictionary <uint, ZoneRow> dic = new Dictionary <uint, ZoneRow>(); 
        dic.Clear(); 
    }
 }
