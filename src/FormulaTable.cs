/*
 * Declares the table class for FormulaRow records by deriving from StaticTable.
 */
using System.Collections.Generic;

 public class FormulaTable : StaticTable<FormulaRow>
 {
      private void dummy() 
    { 
        Dictionary <uint, FormulaRow> dic = new Dictionary <uint, FormulaRow>(); 
        dic.Clear(); 
    }
 }
