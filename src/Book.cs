using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One book of the zone book ring. The book nearest to the main camera is the front book; its
/// bookIndex is CurrFrontIndex.
/// </summary>
public class Book : MonoBehaviour
{
    static List<Book> books = new List<Book>();
    static int currFrontIndex = 0;

    public int bookIndex;

    Animation ani;

    public static int CurrFrontIndex
    {
        get { return currFrontIndex; }
        internal set { currFrontIndex = value; }
    }

    /// <summary>
    /// True while the book's page-turn animation plays.
    /// </summary>
    public bool CheckAnim
    {
        get { return ani != null && ani.isPlaying; }
    }

    /// <summary>
    /// Whether the ring may turn that way: clockwise 1 brings the book before the front one, -1
    /// the one after it; it must exist and be open (its collider a trigger).
    /// </summary>
    public static bool CheckSelectedIndex(int clockwise)
    {
        if (clockwise == 0)
            return false;
        int nextIndex = currFrontIndex - clockwise;
        for (int i = 0; i < books.Count; i++)
        {
            if (books[i].bookIndex == nextIndex)
                return books[i].collider != null && books[i].collider.isTrigger;
        }
        return false;
    }

    void Awake()
    {
        ani = animation;
        books.Add(this);
    }

    void Start()
    {
        if (ScrollController.Instance != null)
            ScrollController.Instance.AddGameObject(transform);
    }

    void OnDestroy()
    {
        books.Remove(this);
    }

    void LateUpdate()
    {
        Camera cam = Camera.main;
        if (cam == null)
            return;
        Vector3 camPos = cam.transform.position;
        float minDis = float.MaxValue;
        for (int i = 0; i < books.Count; i++)
        {
            if (!books[i].gameObject.activeInHierarchy)
                continue;
            float dis = Vector3.SqrMagnitude(books[i].transform.position - camPos);
            if (dis < minDis)
            {
                minDis = dis;
                currFrontIndex = books[i].bookIndex;
            }
        }
    }
}
