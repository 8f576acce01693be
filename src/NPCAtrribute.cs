/*
 * Fills a character's stats from one table row through the base class's clamping setters, and also
 * sets the protected fields that only subclasses can write.
 */
using UnityEngine;

public class NPCAtrribute : ChaAtrribute
{
    public void SetNPCAtrribute(INormalGuyRow chaData)
    {
        // Only MaxHp is set here; Hp keeps whatever value it already had.
        this.MaxHp = chaData.hp;

        this.Atk = chaData.atk;
        this.Def = chaData.def;

        this.ASpd = chaData.aSpd;
        this.ARange = chaData.aRange;
        // move is scaled by 0.0125, so a move of 80 gives 1.0. A move of 20 gives 0.25, which MSpd
        // raises to its 0.5 floor.
        this.MSpd = chaData.move * 0.0125f;        

        this.Crit = chaData.crit;
        this.Reg = chaData.reg;

        this.Pow = chaData.pow;
        this.Wgt = chaData.weight;
        this.AutoAIRadius = chaData.autoAIRadius;
        this.ForceID = chaData.forceID;

        this.RegUp = chaData.regUp;
        this.HpUp = chaData.hpUp;
        this.AtkUp = chaData.atkUp;
        this.DefUp = chaData.defUp;

        this.Level = chaData.level;
        this.starNum = chaData.starNumber;
        this.chaName = TableManager.GetCardString((uint)chaData.nameID);
        this.job = (JobType) chaData.classID;
        this.useClassAdvantage = chaData.useClassAdvantage;


    }
}
