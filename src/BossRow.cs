/*
 * Serializable boss row with no logic: card and name ids, level, hp, total, three money values,
 * scale and score.
 */
using UnityEngine;

[System.Serializable]
public class BossRow
{
    public int id;
    public int cardID;
    public int nameID;
    public int level;
    public int hp;
    public int total;
    public int winMoney;
    public int timeOutMoney;
    public int loseMoney;
    public float scale;
    public int score;
};
