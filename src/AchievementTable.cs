/*
 * A StaticTable of AchievementRow rows; its public members are all inherited.
 */
using System.Collections.Generic;

 public class AchievementTable : StaticTable<AchievementRow>
 {
      private void dummy() 
    { 
        Dictionary <uint, AchievementRow> dic = new Dictionary <uint, AchievementRow>(); 
        dic.Clear(); 
    }
 }
