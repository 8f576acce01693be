/// <summary>
/// Tutorial sections numbered from OP at 0 to Finished at 22. Numbering is implicit, so inserting a
/// section shifts every later value.
/// </summary>
public enum TutorialSection
{
    OP = 0,
    FirstChapter,
    SetTeamNameHint,
    SetTeamName,
    EditTeam,
    ChooseZone,
    FirstExplore,
    UpgradeHero,
    UpgradeProperty,
    OpenHeroDoor,
    AddLJ,
    LetterTeach,
    PigTeach,
    AddALC,
    PVP,
    UnlockActivity,
    Dungeon,
    AllChip,
    SkyLife,
    SkillTeach,
    Boss,
    SkylifePVP,
    Finished,
}
