/*
 * Serializable achievement row with no logic: type and sequence fields, string ids for name and
 * requirement, a prior achievement id, two params, and two reward item and count pairs.
 */
using UnityEngine;

[System.Serializable]
public class AchievementRow
{
    public int id;
    public int mainType;
    public int sequence;
    public int eventType;
    public string nameID;
    public string requirementID;
    public int preAchievement;
    public int levelon;
    public int param1;
    public int param2;
    public int rewardItemID;
    public int rewardItemCount;
    public int communityItemID;
    public int communityItemCount;
    public int isHide;
};
