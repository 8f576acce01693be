/*
 * Declares the table class for DailyMissionRow records by deriving from StaticTable.
 */
using System.Collections.Generic;

 public class DailyMissionTable : StaticTable<DailyMissionRow>
 {
      private void dummy() 
    { 
        Dictionary <uint, DailyMissionRow> dic = new Dictionary <uint, DailyMissionRow>(); 
        dic.Clear(); 
    }
 }
