/*
 * Serializable equipment row whose Initial method parses the combine text into two parallel lists:
 * combineDataID and combineDataCount. The entry at the same index in each list describes one
 * ingredient. The other fields are plain stat and price values with no logic.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class EquipmentRow
{
    public int id;
    public string iconID;
    public int itemtype;
    public int rank;
    public int level;
    public string combine;
    public int combineCost;
    public int sellprice;
    public int itemID;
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
    public List<int> combineDataID = new List<int>();
    public List<int> combineDataCount = new List<int>();

    public void Initial()
    {
        // Both lists are cleared together so they stay the same length and aligned after repeated
        // calls.
        combineDataID.Clear();
        combineDataCount.Clear();

        // The expected form is id*count pairs joined by underscores. For example, "1001*2_1002*5"
        // gives ids [1001, 1002] and counts [2, 5].
        string[] t_CombineArray = combine.Split('_');

        foreach(string oneCombine in t_CombineArray)
        {
            string[] oneCombineParts = oneCombine.Split('*');

            // A piece with no asterisk, such as an empty string, adds nothing to either list. Only
            // the first two parts of a piece are read.
            if(oneCombineParts.Length > 1)
            {
                // Convert.ToInt32 throws a FormatException when a part is not an integer, so bad
                // combine text stops Initial partway through.
                combineDataID.Add(System.Convert.ToInt32(oneCombineParts[0]));
                combineDataCount.Add(System.Convert.ToInt32(oneCombineParts[1]));
            }
        }
    }
};
