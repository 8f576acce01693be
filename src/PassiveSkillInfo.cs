/// <summary>
/// Holds one passive skill's effect values, taken from a PassiveSkillRow and scaled by level. The
/// constructor copies the fixed fields and then calls SetLevel. SetLevel recomputes every
/// level-dependent value as base + level * per-level growth. Those values change only through
/// SetLevel; Exp is a plain stored number with no effect on them. PC reads the results through the
/// getters when it adds up stats and reload times.
/// </summary>
public class PassiveSkillInfo
{
	int id = 0;
	string iconName = string.Empty;
	int addMaxHp = 0;
	int addAtk = 0;
	int addDef = 0;
	float addAtkTimeInterval = 0;
	float addMov = 0;
	float addCrit = 0;
	float addCritD = 0;
	float addReg = 0;
	float addPow = 0;
	float addWgt = 0;
	float addStealHPPCT = 0;
	float atkRange = 0;
	int skillCoolDownType = 0;
	float coolDownTime = 0;
	int forceID = 0;
	float forcePCT = 0;
	float reliveHPPCT = 0;
	int reliveTimes = 0;
	int triggerActiveSkillID = 0;
	int triggerTimes = 0;
	float hpPCTTrigger = 0;
	float timePassTrigger = 0;
	int killedNumTrigger = 0;
	int forceIDTrigger = 0;
	int forceNumTrigger = 0;
	int level = 0;
	int exp = 0;
	int hitValue = 0;
	int hurtValue = 0;
	PassiveSkillRow skillData;
	
	/// <summary>
	/// skillData must not be null, since its fields are read straight away; level is applied
	/// through SetLevel at the end.
	/// </summary>
	public PassiveSkillInfo(PassiveSkillRow skillData, int level)
	{
		this.id = skillData.id;
		this.iconName = skillData.iconIDStr;
		this.skillData = skillData;
		
		// 以下數值不需要feed增加，所以他們在建構式裡面會被直接設定
		addPow = skillData.addPow;
		addWgt = skillData.addWgt;
		skillCoolDownType = skillData.skillCoolDownType;
		reliveTimes = skillData.reliveTimes;
		triggerActiveSkillID = skillData.triggerActiveSkillID;
		triggerTimes = skillData.triggerTimes;
		hpPCTTrigger = skillData.hpPCTTrigger;
		timePassTrigger = skillData.timePassTrigger;
		killedNumTrigger = skillData.killedNumTrigger;
		forceIDTrigger = skillData.forceIDTrigger;
		forceNumTrigger = skillData.forceNumTrigger;
		hitValue = skillData.hitValue;
		hurtValue = skillData.hurtValue;
		
		SetLevel(level);
	}
	
	public int ID { get { return id; } }
	public string IconName { get { return iconName; } }
	public int AddMaxHp { get { return addMaxHp; } }
	public int AddAtk { get { return addAtk; } }
	public int AddDef { get { return addDef; } }
	public float AddAtkTimeInterval { get { return addAtkTimeInterval; } }
	public float AddMov { get { return addMov; } }
	public float AddCrit { get { return addCrit; } }
	public float AddCritD { get { return addCritD; } }
	public float AddReg { get { return addReg; } }
	public float AddPow { get { return addPow; } }
	public float AddWgt { get { return addWgt; } }
	public float AddStealHPPCT { get { return addStealHPPCT; } }
	public float AtkRange { get { return atkRange; } }
	public int SkillCoolDownType { get { return skillCoolDownType; } }
	public float CoolDownTime { get { return coolDownTime; } }
	public float ReliveHPPCT { get { return reliveHPPCT; } }
	public int ReliveTimes { get { return reliveTimes; } }
	public int TriggerActiveSkillID { get { return triggerActiveSkillID; } }
	public int TriggerTimes { get { return triggerTimes; } }
	public float HpPCTTrigger { get { return hpPCTTrigger; } }
	public float TimePassTrigger { get { return timePassTrigger; } }
	public int KilledNumTrigger { get { return killedNumTrigger; } }
	public int ForceIDTrigger { get { return forceIDTrigger; } }
	public int ForceNumTrigger { get { return forceNumTrigger; } }
	public int Exp { get { return exp; } set { exp = value; } }
	public int Level { get { return level; } }
	public int HitValue { get { return hitValue; } }
	public int HurtValue { get { return hurtValue; } }
	public PassiveSkillRow SkillData {get {return skillData;}}
	
	/// <summary>
	/// Example: addAtk 10 with addAtkUp 3 at level 2 gives 10 + 2 * 3 = 16; level 0 gives the row's
	/// base values. The owning PC's real* getters pick up the new values on their next read, since
	/// nothing there is cached.
	/// </summary>
	public void SetLevel(int level)
	{
		this.level = level;
		addMaxHp = skillData.addMaxHp + (level * skillData.addMaxHpUp);
		addAtk = skillData.addAtk + (level * skillData.addAtkUp);
		addDef = skillData.addDef + (level * skillData.addDefUp);
		addAtkTimeInterval = skillData.addAtkTimeInterval + (level * skillData.addAtkTimeIntervalUp);
		addMov = skillData.addMov + (level * skillData.addMovUp);
		addCrit = skillData.addCrit + (level * skillData.addCritUp);
		addCritD = skillData.addCritD + (level * skillData.addCritDUp);
		addReg = skillData.addReg + (level * skillData.addRegUp);
		addStealHPPCT = skillData.addStealHPPCT + (level * skillData.addStealHPPCTUp);
		atkRange = skillData.atkRange + (level * skillData.atkRangeUp);
		coolDownTime = skillData.coolDownTime + (level * skillData.coolDownTimeUp);
		reliveHPPCT = skillData.reliveHPPCT + (level * skillData.reliveHPPCTUp);
	}
}
