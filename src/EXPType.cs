//經驗值類型
//1.玩家
//1.職業型態1 - 5
//2.技能經驗 - 5
public enum EXPType
{
	/// <summary>
	/// NoneExp is -1 and playerExp is 0; type1-5 are 1-5 and skill1-5 are 6-10.
	/// </summary>
	NoneExp = -1 ,
	playerExp = 0 ,
	type1Exp , 
	type2Exp , 
	type3Exp , 
	type4Exp , 
	type5Exp , 
	skillExp1 , 
	skillExp2 , 
	skillExp3 , 
	skillExp4 , 
	skillExp5 , 
}
