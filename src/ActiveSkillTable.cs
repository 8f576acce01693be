/*
 * A StaticTable of ActiveSkillRow rows.
 */
using System.Collections.Generic;

 public class ActiveSkillTable : StaticTable<ActiveSkillRow>
 {
      /// <summary>
      /// Builds an empty uint-keyed row dictionary, clears it, and returns nothing.
      /// </summary>
      private void dummy() 
    { 
        Dictionary <uint, ActiveSkillRow> dic = new Dictionary <uint, ActiveSkillRow>(); 
        dic.Clear(); 
    }
 }
