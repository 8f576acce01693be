/*
 * Checks and masks text against regular-expression patterns stored in each row's str column, and
 * both methods read the table instance registered with TableManager rather than this one.
 */
using System.Collections.Generic;

using System.Text.RegularExpressions;

public class BadWordFilterTable : StaticTable<BadWordFilterRow>
{
      private void dummy() 
    { 
        Dictionary <uint, BadWordFilterRow> dic = new Dictionary <uint, BadWordFilterRow>(); 
        dic.Clear(); 
    }

    public bool isBadWord(string words)
    {
        bool _isBadWord = false;

        BadWordFilterRow badWord;

        foreach (uint iD in TableManager.GetTable<BadWordFilterTable>().GetAllID())
        {
            badWord = TableManager.GetItem<BadWordFilterTable, BadWordFilterRow>(iD);

            // Patterns use regex syntax and match case-insensitively; the first match returns
            // true, and an empty table gives false.
            if (Regex.IsMatch(words, badWord.str, RegexOptions.IgnoreCase))
            {
                return true;
            }
        }

        return _isBadWord;
    }

    public string changeBadWord(string words)
    {
        BadWordFilterRow badWord;

        foreach (uint iD in TableManager.GetTable<BadWordFilterTable>().GetAllID())
        {
            badWord = TableManager.GetItem <BadWordFilterTable, BadWordFilterRow>(iD);

            if (Regex.IsMatch(words, badWord.str, RegexOptions.IgnoreCase))
            {
                string replacement = string.Empty;
                // The mask length is the pattern's length, not the matched text's: pattern "ab+c"
                // turns "abbbbc" into "****".
                for (int i = 0; i < badWord.str.Length; i++)
                {
                    replacement += '*';
                }
                // Patterns apply in ID order, so later patterns see text that earlier ones have
                // already masked.
                words = Regex.Replace(words, badWord.str, replacement, RegexOptions.IgnoreCase);
            }
        }

        return words;

    }
}
