/*
 * Serializable equipment advance row with per-star stat values and six required item ids. Initial
 * copies the six item id fields, in order, into reqItemList for code that walks them as a list.
 * hasEquipment tells whether the six ids add up to anything above zero.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class EquipmentAdvanceRow
{
    public int id;
    public int classID;
    public int star;
    public int active;
    public int removeEqCost;
    public int itemID1;
    public int itemID2;
    public int itemID3;
    public int itemID4;
    public int itemID5;
    public int itemID6;
    public int hp;
    public float atk;
    public float def;
    public float atkspeed;
    public float range;
    public int movespeed;
    public float criticalrate;
    public float knockback;
    public float antiknockback;
    public int restore;
    public float criticalpower;
    public float steallife;
    public float damagereduce;
    public int damagebonus;
    public int property;
    public float propertybonus;
    public int someskill;
    public int condskill;
    public int uniqueskill;
    public List<int> reqItemList = new List<int>();

    /// <summary>
    /// After this runs, reqItemList always has six entries, itemID1 first, and zero ids are kept in
    /// their slots. Clearing first means repeated calls do not stack up entries.
    /// </summary>
    public void Initial()
    {
        reqItemList.Clear();
        reqItemList.Add(itemID1);
        reqItemList.Add(itemID2);
        reqItemList.Add(itemID3);
        reqItemList.Add(itemID4);
        reqItemList.Add(itemID5);
        reqItemList.Add(itemID6);
    }

    /// <summary>
    /// Sums the six ids and compares with zero: itemID3=40 with the other five at 0 gives 40, so
    /// true; all six at 0 gives false.
    /// </summary>
    public bool hasEquipment()
    {
        return (itemID1 + itemID2 + itemID3 + itemID4 + itemID5 + itemID6) > 0;
    }
};
