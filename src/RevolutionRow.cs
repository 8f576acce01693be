/*
 * Serializable row whose material and skill names remain unparsed strings.
 */
using System;


[Serializable]
public class RevolutionRow
{
	public int id;
	public string revolutionMat; // 材料需求
	public string revolutionActive; // 主动技能名称
	public string revolutionPassive; // 被动技能名称
	public int cost;
}
