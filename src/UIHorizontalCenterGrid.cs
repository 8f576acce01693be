/*
 * Lays out a row of objects centred on the parent's origin. Reposition(n) activates the first n
 * entries, hides the rest, and sets each active entry's x so the row is symmetric around zero,
 * keeping y and z. Entries come from objList when it has any, otherwise from the direct children,
 * and all of them start hidden.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 需要在配置文件中或者代码里制定grid对象预制上挂载的
/// SpriteNumber脚本中的spriteHeadname，代表grid中每一位数字sprite的头名
/// 比如说，如果预制对象上挂载的SpriteNumber脚本中的spriteHeadname==“num2_”
/// 那个每一位数字应该为"num2_0"，"num2_1"，"num2_2"
/// </summary>
public class UIHorizontalCenterGrid : MonoBehaviour 
{
	public float interval = 10f;		//间隔
	public float gridWidth = 0;			//grid的宽度
	public List<GameObject> objList = new List<GameObject>();	//面板上每个要输出的对象

	private Transform myTrans;
	private GameObject[] allGridObjArray;
	private List<Transform> usingGridList = new List<Transform>();
	private bool bHaveInitialized;

	public List<Transform> UsingCridList
	{
		get { return usingGridList; }
	}

	void Awake()
	{
		Init ();
	}

	void Init()
	{
		myTrans = this.transform;
		
		if (objList.Count > 0)
		{
			allGridObjArray = new GameObject[objList.Count];
			for (int i=0; i<allGridObjArray.Length; i++)
			{
				allGridObjArray[i] = objList[i];
				allGridObjArray[i].SetActive(false);
			}
		}
		else
		{
			allGridObjArray = new GameObject[myTrans.childCount];
			for (int i=0; i<allGridObjArray.Length; i++)
			{
				allGridObjArray[i] = myTrans.GetChild(i).gameObject;
				allGridObjArray[i].SetActive(false);
			}
		}
		
		bHaveInitialized = true;
	}

	public void Reposition(int gridNum)
	{
		if (!bHaveInitialized)
		{
			Init ();
		}
		
		// Requests above the available entry count are clamped. Null entries are skipped with a
		// warning and are not added to the using list.
		if (gridNum > allGridObjArray.Length)
		{
			gridNum = allGridObjArray.Length;
		}
		
		usingGridList.Clear ();

		//显示或隐藏各个对象
		int i;
		for (i=0; i<allGridObjArray.Length; i++)
		{
			if (allGridObjArray[i] == null)
			{
				Debug.LogWarning ("allGridObjArray[a] = null"+i);
				continue;
			}
			
			if (i < gridNum)
			{
				allGridObjArray[i].SetActive(true);
				usingGridList.Add(allGridObjArray[i].transform);
			}
			else
			{
				allGridObjArray[i].SetActive(false);
			}
		}
		
		//以下为各对象重排位置		
		//先算出面板左上角的X坐标
		float left = (gridWidth * gridNum + interval * (gridNum - 1)) * 0.5f - gridWidth * 0.5f + interval;
		// After negation, entry i lands at x = -(n-1)(w+interval)/2 + i(w+interval); for n=3, w=40
		// and interval=10 the positions are -50, 0 and 50.
		left *= -1;
		
		Vector3 v3Pos = Vector3.zero;
		float x = 0;
		for (i=0; i<usingGridList.Count; i++)
		{
			v3Pos = usingGridList[i].localPosition;
			x = left + gridWidth * i + interval * (i+1);
			usingGridList[i].localPosition = new Vector3(x, v3Pos.y, v3Pos.z);
		}
	}
}
