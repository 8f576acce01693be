using System;

/// <summary>
/// Client model row. The id matches the NPC table id one to one. Most fields are part file names,
/// colour strings, scales and animation or sound names.
/// </summary>
[Serializable]
public class ModelRow
{
	public int id; // client 模型ID，与NPC表的ID相同，一一对应的
	public string faceIcon;
	public string fightfaceIcon1;
	public string fightfaceIcon2;
	public string fightfaceIcon3;
	public string fightfaceIcon4;
	public string pieceIcon;
	public string totalLighteffect;
	public string bodyParts; // client 身体部分的part文件名
	public string bodyColorRGB; // client 不需要显示为灰色
	public float bodyPartsScale; // client 
	public string bodyLighteffect; // client 
	public string headParts; // client 
	public string headColorRGB; // client 
	public string hairColorRGB; // client 
	public string headLighteffect; // client 
	public string righthandParts; // client 
	public string righthandColorRGB; // client 
	public float righthandPartsScale; // client 
	public string righthandLighteffect; // client 
	public string lefthandParts; // client 
	public string lefthandColorRGB; // client 
	public float lefthandPartsScale; // client 
	public string lefthandLighteffect; // client 
	public string backParts; // client 
	public string backColorRGB; // client 
	public float backPartsScale; // client 
	public string backLighteffect; // client 
	public string rideParts; // client 
	public string rideColorRGB; // client 
	public float ridePartsScale; // client 
	public string rideLighteffect; // client 
	public string faceParts; // client 
	public string face2Parts; // client 
	/// <summary>
	/// The radius, click and height values below are floats in world units used for hit testing and
	/// display, per their own notes.
	/// </summary>
	public float hpHeight; // client 角色头顶头像HP条的高度
	public float chaRadius; // client 角色的移动半径
	public float chaColliderRadius; // 角色的碰撞半径，用于角色之间的碰撞检测
	public float chaClickWidth; // 角色的可点击区域和碰撞区域宽度，用于鼠标点击
	public float chaClickDepth; // 角色的可点击区域和碰撞区域厚度，用于鼠标点击
	public float chaClickHeight; // 角色的可点击区域和碰撞区域高度，用于鼠标点击
	public float bigLevel; // 角色的举起高度，用于查看面板和战斗时
	public string idle; // client 
	public string battleIdle; // client 
	public string move; // client 
	public string die; // client 
	public string appearance; // client 
	public string victory; // client 
	public string show; // client 
	public string normalAtk; // client 
	public string critAtk1; // client 
	public string critAtk2; // client 
	public string critAtk3; // client 
	public string skillAtk; // client 
	public string dieSound;
	public string normalAtkSound;
	public string shortSkillSoundNames;
	public string longSkillSoundNames;
	public string heroDoorSoundName;
	public string openUISoundName;
	public string upgradeSoundName;
	public string atkEffectName;
	/// <summary>
	/// An integer magic id, presumably a key into the Magic table.
	/// </summary>
	public int critAtkMagicID;
}
