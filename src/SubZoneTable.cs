/*
 * StaticTable of SubZoneRow records, with a query that gathers one zone's sub-zones in orderID
 * order.
 */
using System;
using System.Collections.Generic;
 
public class SubZoneTable : StaticTable<SubZoneRow>
{
	private void dummy( )
	{
		Dictionary<uint, SubZoneRow> temp = new Dictionary<uint, SubZoneRow>();
		temp.Clear();
	}

	/// <summary>
	/// 존ID로 서브존 데이터 가져오기
	/// </summary>
	public List<SubZoneRow> GetDataByZoneID(int zoneID_)
	{
		SubZoneRow tempData;
		List<SubZoneRow> tempDataList = new List<SubZoneRow>();
		List<SubZoneRow> rltData = new List<SubZoneRow>();

		// A linear scan over every id, so each call costs the full table size.
		foreach(uint key in this.GetAllID())
		{
			tempData = GetItem(key);
			if( tempData.zoneID == zoneID_)
				tempDataList.Add(tempData);
		}
		// List.Sort is unstable, so sub-zones that share an orderID may come back in either order.
		tempDataList.Sort((x,y)=>x.orderID.CompareTo(y.orderID));

		// Each call returns a new list, empty when no sub-zone matches.
		foreach (var item in tempDataList) {
			rltData.Add(item);
		}
		return rltData;
	}

}
