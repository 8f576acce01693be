/*
 * Holds a character's combat stats, and the setters clamp each value into range whenever it is
 * assigned. Most combat stats are kept in BrineTra.BoxedType wrappers and read or written through
 * their Value; the rest are plain fields. Subclasses fill the protected fields: job, starNum,
 * chaName and useClassAdvantage. ResetAttribute copies another instance over this one through the
 * same setters, so the clamps also apply to copied values.
 */
using UnityEngine;

/// <summary>
/// 角色屬性
/// </summary>
public class ChaAtrribute
{
    private int forceID;
    private BrineTra.BoxedType<float> maxhp = new BrineTra.BoxedType<float>(0);
    private BrineTra.BoxedType<float> hp = new BrineTra.BoxedType<float>(0);
    private BrineTra.BoxedType<int> level = new BrineTra.BoxedType<int>(0);
    private BrineTra.BoxedType<float> stealHPPCT = new BrineTra.BoxedType<float>(0);

    private BrineTra.BoxedType<float> atk = new BrineTra.BoxedType<float>(0);
    private BrineTra.BoxedType<float> def = new BrineTra.BoxedType<float>(0);
    private float aSpd;
    private float aRange;
    private float mSpd;
    private BrineTra.BoxedType<float> crit = new BrineTra.BoxedType<float>(0);
    private BrineTra.BoxedType<float> critDamage = new BrineTra.BoxedType<float>(0);
    private BrineTra.BoxedType<float> reg = new BrineTra.BoxedType<float>(0);

    protected int starNum;


    private float regUp;
    private float hpUp;
    private float atkUp;
    private float defUp;
    private BrineTra.BoxedType<float> damageReducePCT = new BrineTra.BoxedType<float>(0);

    private float pow;
    private float wgt;
    protected JobType job = JobType.NearDPS;
    private float autoAIRadius;
    protected bool useClassAdvantage = true;
    protected string chaName = string.Empty;


    /// <summary>
    /// A negative value is stored as 0. Lowering MaxHp does not lower the Hp already stored, so Hp
    /// can stay above MaxHp until Hp is next assigned.
    /// </summary>
    public float MaxHp
    {
        get
        {
            return maxhp.Value;
        }
        set
        {
            maxhp.Value = value;
            if (maxhp.Value < 0)
                maxhp.Value = 0;
        }
    }

    public float Hp
    {
        get
        {
            return hp.Value;
        }
        // Capped at the current MaxHp, with no lower bound, so damage can push it below zero. For
        // example, with MaxHp 100, assigning 130 stores 100, and assigning -20 stores -20.
        set
        {
            hp.Value = value;
            // This local shadows the maxhp field; it reads the cap through the MaxHp property.
            float maxhp = this.MaxHp;
            if (hp.Value > maxhp)
                hp.Value = maxhp;
        }
    }

    public int Level
    {
        get
        {
            return level.Value;
        }
        set
        {
            level.Value = value;
        }
    }

    public int ForceID
    {
        get
        {
            return forceID;
        }
        set
        {
            forceID = value;
        }
    }

    public float StealHPPCT
    {
        get
        {
            return stealHPPCT.Value;
        }
        // Capped above at 0.5, so 0.8 stores 0.5. There is no lower bound.
        set
        {
            stealHPPCT.Value = value;
            if (stealHPPCT.Value > 0.5f)
                stealHPPCT.Value = 0.5f;
        }
    }

    public float Atk
    {
        get
        {
            return atk.Value;
        }
        set
        {
            atk.Value = value;
            if (atk.Value < 0)
                atk.Value = 0;
        }
    }

    public float Def
    {
        get
        {
            return def.Value;
        }
        set
        {
            def.Value = value;
            if (def.Value < 0)
                def.Value = 0;
        }
    }

    public float ASpd
    {
        get
        {
            return aSpd;
        }
        // Raised to a floor of 0.25, so assigning 0.1 stores 0.25.
        set
        {
            aSpd = value;
            if (aSpd < 0.25f)
                aSpd = 0.25f;
        }
    }

    public float ARange
    {
        get
        {
            return aRange;
        }
        set
        {
            aRange = value;
            if (aRange < 0)
                aRange = 0;
        }
    }

    public float MSpd
    {
        get
        {
            return mSpd;
        }
        // Raised to a floor of 0.5, so any smaller value, including zero or a negative one, stores
        // 0.5.
        set
        {
            mSpd = value;
            if (mSpd < 0.5f)
                mSpd = 0.5f;
        }
    }

    public float Crit
    {
        get
        {
            return crit.Value;
        }
        // Unlike the other combat stats, Crit is stored exactly as given, with no clamp in either
        // direction.
        set
        {
            crit.Value = value;
        }
    }

    public float CritDamage
    {
        get
        {
            return critDamage.Value;
        }
        set
        {
            critDamage.Value = value;
            if (critDamage.Value < 0)
                critDamage.Value = 0;
        }
    }

    public float Reg
    {
        get
        {
            return reg.Value;
        }
        set
        {
            reg.Value = value;
            if (reg.Value < 0)
                reg.Value = 0;
        }
    }

    /// <summary>
    /// RegUp, HpUp, AtkUp and DefUp are unclamped plain fields. ResetAttribute copies RegUp only,
    /// so the other three keep their earlier values across a reset.
    /// </summary>
    public float RegUp
    {
        get
        {
            return regUp;
        }
        set
        {
            regUp = value;
        }
    }

    public float HpUp
    {
        get
        {
            return hpUp;
        }
        set
        {
            hpUp = value;
        }
    }

    public float AtkUp
    {
        get
        {
            return atkUp;
        }
        set
        {
            atkUp = value;
        }
    }

    public float DefUp
    {
        get
        {
            return defUp;
        }
        set
        {
            defUp = value;
        }
    }

    public float Pow
    {
        get
        {
            return pow;
        }
        set
        {
            pow = value;
            if (pow < 0)
                pow = 0;
        }
    }

    public float Wgt
    {
        get
        {
            return wgt;
        }
        set
        {
            wgt = value;
            if (wgt < 0)
                wgt = 0;
        }
    }

    public float DamageReducePCT
    {
        get
        {
            return damageReducePCT.Value;
        }
        // A negative value is stored as 0, and there is no upper cap. ResetAttribute does not copy
        // this value.
        set
        {
            damageReducePCT.Value = value;
            if (damageReducePCT.Value < 0)
                damageReducePCT.Value = 0;
        }
    }

    public float AutoAIRadius
    {
        get
        {
            return autoAIRadius;
        }
        set
        {
            autoAIRadius = value;
        }
    }

    /// <summary>
    /// Read-only from outside. Only subclasses can change it, through the protected job field, and
    /// it defaults to NearDPS.
    /// </summary>
    public JobType Job
    {
        get
        {
            return job;
        }
    }

    /// <summary>
    /// 是否要發動克制
    /// </summary>
    public bool UseClassAdvantage
    {
        get
        {
            return useClassAdvantage;
        }
    }

    public string ChaName
    {
        get
        {
            return chaName;
        }
    }

    /// <summary>
    /// 卡片的星等
    /// </summary>
    public int StarNum
    {
        get
        {
            return starNum;
        }
    }


    /// <summary>
    /// A null source returns without changing anything. Values pass through the clamping setters.
    /// HpUp, AtkUp, DefUp, DamageReducePCT and job are not copied, so they keep this instance's
    /// current values.
    /// </summary>
    public void ResetAttribute(ChaAtrribute staticAttr)
    {
        if (staticAttr == null)
            return;

        // MaxHp must be assigned before Hp because the Hp setter caps against the current MaxHp.
        // In the other order, raising MaxHp from 50 to 100 would leave Hp stuck at 50.
        this.MaxHp = staticAttr.MaxHp;
        // Hp is refilled to the source's MaxHp, not copied from the source's current Hp.
        this.Hp = staticAttr.MaxHp;
        this.Atk = staticAttr.Atk;
        this.Def = staticAttr.Def;
        this.Crit = staticAttr.Crit;
        this.Reg = staticAttr.Reg;
        this.ARange = staticAttr.ARange;
        this.ASpd = staticAttr.ASpd;
        this.MSpd = staticAttr.MSpd;
        this.CritDamage = staticAttr.CritDamage;

        this.RegUp = staticAttr.RegUp;
        this.Pow = staticAttr.Pow;
        this.Wgt = staticAttr.Wgt;

        this.StealHPPCT = staticAttr.StealHPPCT;
        this.AutoAIRadius = staticAttr.AutoAIRadius;

        this.forceID = staticAttr.ForceID;
        this.Level = staticAttr.Level;
        // useClassAdvantage, chaName and starNum have no public setters, so they are written to
        // the fields directly. starNum is read from the source's protected field.
        this.useClassAdvantage = staticAttr.UseClassAdvantage;
        this.chaName = staticAttr.ChaName;

        this.starNum = staticAttr.starNum;
    }
}
