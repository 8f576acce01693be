using UnityEngine;

/// <summary>
/// Daily mission row with up to three reward item and count pairs.
/// </summary>
[System.Serializable]
public class DailyMissionRow
{
    public int id;
    public int nameID;    //任務名稱
    public int helpID;    //任務說明
    public string iconID; //icon
    public int enable;    //是否啟用
    public int type;      //任務類型
    public int level;     //參加等級
    public int param;     //參數
    public int item1;     //獎勵道具
    public int count1;    //獎勵數量
    public int item2;     //獎勵道具
    public int count2;    //獎勵數量
    public int item3;     //獎勵道具
    public int count3;    //獎勵數量
};
