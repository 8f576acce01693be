/*
 * Serializable row that holds an id and six per-star int values, star1 to star6.
 */
using UnityEngine;

[System.Serializable]
public class InlayCostRow
{
    public int id;
    public int star1;
    public int star2;
    public int star3;
    public int star4;
    public int star5;
    public int star6;
};
