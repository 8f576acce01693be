/// <summary>
/// Read-only data row for a character: identity, model and name IDs, AI settings, force and class,
/// base combat stats, and four values named with an Up suffix.
/// </summary>
public interface INormalGuyRow
{
    int id { get; }
    int modelID { get; }
    int nameID { get; }

    int starNumber { get; }


    float autoAIRadius { get; }
    int AIID { get; }

    int forceID { get; }

    int classID { get; }
    bool useClassAdvantage { get; }


    int level { get; }
    int hp { get; }
    float atk { get; }
    float def { get; }
    float aSpd { get; }
    float aRange { get; }
    int move { get; }
    float crit { get; }
    float pow { get; }
    float weight { get; }
    int reg { get; }

    float regUp { get; }
    float hpUp { get; }
    float atkUp { get; }
    float defUp { get; }
}
