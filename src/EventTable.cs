/*
 * Declares the table class for EventRow records, deriving from StaticTable.
 */
using System.Collections.Generic;

 public class EventTable : StaticTable<EventRow>
 {
      private void dummy() 
    { 
        Dictionary <uint, EventRow> dic = new Dictionary <uint, EventRow>(); 
        dic.Clear(); 
    }
 }
