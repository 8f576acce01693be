/*
 * Serializable announcement row with no logic: start and end time text, title, outline, date,
 * image, content, a proc id with two params, and a link.
 */
using UnityEngine;

[System.Serializable]
public class AnnounceRow
{
    public int id;
    public string time_start;
    public string time_end;
    public string title;
    public string outline;
    public string date;
    public string image;
    public string content;
    public int procID;
    public int param1;
    public int param2;
    public string link;
};
