/*
 * Serializable activity row whose Initial method turns the text in strParam1 into weekList, a list
 * of integer ids, for rows of type 2. For any other type, weekList is not touched.
 * ArgumentDataGroup does the parsing, and its entries are read by a one-based index.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ActivityRow
{
    public int id;
    public int nameStrID;
    public int nameStr2ID;
    public int nameStr3ID;
    public string icon;
    public int type;
    public int isShow;
    public int order;
    public int pointBonusID;
    public string startTime;
    public string endTime;
    public int param1;
    public int param2;
    public int param3;
    public string strParam1;
    public string strParam2;
    public string strParam3;
    public List<int> weekList = new List<int>();
    
    public void Initial()
    {
        if (type == 2) //weekday
        {
            // strParam1 is parsed by ArgumentDataGroup and only the ID of each entry is kept; its
            // other parameters are dropped.
            ArgumentDataGroup data = new ArgumentDataGroup();
            data.SplitArgumentData(strParam1);

            // The list is cleared first, so calling Initial twice rebuilds weekList instead of
            // adding the same ids again.
            weekList.Clear();
            ArgumentData d = null;
                
            int count = data.Count;
            // GetArgumentData is indexed from 1 to Count inclusive, not from zero.
            for (int j = 1; j <= count; ++j)
            {
                d = data.GetArgumentData(j);
                weekList.Add(d.ID);
            }
        }
    }
};
