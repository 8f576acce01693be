/*
 * Serializable row with no logic: a string id, a float scaleValue, and fifty numbered npcID slots,
 * npcID1 through npcID50. Code that reads it must go over the numbered fields one by one, because
 * this class has no array or accessor over them.
 */
using UnityEngine;

[System.Serializable]
public class DamageAdvantageRow
{
    public int id;
    public int strID;
    public float scaleValue;
    /// <summary>
    /// The fifty npcID fields are separate named ints; each is 0 unless the source data fills it.
    /// </summary>
    public int npcID1;
    public int npcID2;
    public int npcID3;
    public int npcID4;
    public int npcID5;
    public int npcID6;
    public int npcID7;
    public int npcID8;
    public int npcID9;
    public int npcID10;
    public int npcID11;
    public int npcID12;
    public int npcID13;
    public int npcID14;
    public int npcID15;
    public int npcID16;
    public int npcID17;
    public int npcID18;
    public int npcID19;
    public int npcID20;
    public int npcID21;
    public int npcID22;
    public int npcID23;
    public int npcID24;
    public int npcID25;
    public int npcID26;
    public int npcID27;
    public int npcID28;
    public int npcID29;
    public int npcID30;
    public int npcID31;
    public int npcID32;
    public int npcID33;
    public int npcID34;
    public int npcID35;
    public int npcID36;
    public int npcID37;
    public int npcID38;
    public int npcID39;
    public int npcID40;
    public int npcID41;
    public int npcID42;
    public int npcID43;
    public int npcID44;
    public int npcID45;
    public int npcID46;
    public int npcID47;
    public int npcID48;
    public int npcID49;
    public int npcID50;
};
