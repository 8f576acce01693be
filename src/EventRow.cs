/*
 * Serializable event row with an event type plus numeric and string params. Initial sets
 * haveAnyParam so callers can tell whether any of them carries a value. A private helper parses
 * strParam1 with ArgumentDataGroup and checks that the first values of its entries add up to at
 * most 100.
 */
using UnityEngine;

[System.Serializable]
public class EventRow
{
    public int id;
    public int eventType;
    public int param1;
    public int param2;
    public int param3;
    public int param4;
    public int param5;
    public int param6;
    public int param7;
    public string strParam1;
    public string strParam2;
    public string strParam3;
    public string strParam4;
    public string strParam5;
    public bool haveAnyParam = false;

    public void Initial()
    {
        // Looks at param1 to param5 and strParam1 to strParam5. A single nonzero number or
        // non-empty string sets haveAnyParam to true.
        if (param1 == 0 && param2 == 0 && param3 == 0 && param4 == 0 && param5 == 0 && strParam1.Length == 0 && strParam2.Length == 0 && strParam3.Length == 0 && strParam4.Length == 0 && strParam5.Length == 0)
        {
            haveAnyParam = false;
        }
        else
        {
            haveAnyParam = true;
        }
    }
    
    /// <summary>
    /// Adds up the first Params value of each entry in strParam1, cut to an int, and stops early.
    /// For example, entries of 30, 50 and 25 give running sums of 30, 80 and 105, so the result is
    /// false. An empty group gives true.
    /// </summary>
    private bool checkPercent() 
    {
        ArgumentDataGroup data = new ArgumentDataGroup();
        data.SplitArgumentData(strParam1);

        int sum = 0;
        ArgumentData d = null;
        int count = data.Count;
        for (int j = 1; j <= count; ++j)
        {
            d = data.GetArgumentData(j);
            
            sum += (int)d.Params[0];
            
            // A sum of exactly 100 still passes; only a sum above 100 fails.
            if( sum > 100 )
            {
                return false;
            }
        }
        
        return true;
    }
};
