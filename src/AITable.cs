/*
 * A StaticTable of AIRow rows, adding no public members itself.
 */
using System.Collections.Generic;

 public class AITable : StaticTable<AIRow>
 {
      private void dummy() 
    { 
        Dictionary <uint, AIRow> dic = new Dictionary <uint, AIRow>(); 
        dic.Clear(); 
    }
 }
