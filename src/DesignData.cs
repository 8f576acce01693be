/*
 * Abstract base for design-table records: the full constructor stores the ID, has the subclass
 * parse its column dictionary, and marks the record correct only when parsing succeeds.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Engine.Utility;

/// <summary>
/// 设定表的数据类，所有设定表的实际数据类全是这个类的子类
/// </summary>
[Serializable]
public abstract class DesignData
{
    //表示当前数据是否正确
    public bool IsCorrect = false;
    //设计数据ID
    public int desID;

    /// <summary>
    /// 这个是解析设计数据类的虚函数，所有设计数据类的实际类型必须实现这个函数
    /// </summary>
    /// <param name="desData">存储设计数据的字典</param>
    protected abstract bool ParseDesignData(Dictionary<int, string> desData);

    public DesignData(uint designDataID, Dictionary<int, string> iData, string fileName, uint totalColCount)
    {
		// An ID of 0 only logs a warning, and construction still continues.
		if (designDataID == 0)
		{
			Debug.LogWarning("designID = 0, fileName=" + fileName);
		}
        this.desID = (int)designDataID;


		// ParseDesignData runs inside the base constructor, before any subclass constructor body
		// runs; CheckDataLogicCorrect and IsCorrect = true follow only when it returns true.
		if (ParseDesignData(iData))
		{
			CheckDataLogicCorrect();
			IsCorrect = true;
		}
    }

    public DesignData(uint designDataID)
    {
        this.desID = (int)designDataID;
    }

    public DesignData()
    {
    }

    /// <summary>
    /// 设计数据的ID
    /// </summary>
    public uint DesignDataID
    {
        get { return (uint)desID; }
        set { desID = (int)value; }
    }

    /// <summary>
    /// 检查数据的正确性
    /// </summary>
    public virtual void CheckDataLogicCorrect()
    {

    }
}
