/*
 * Spawns the characters listed in chaMoverList and places them at their baked spots.
 * registResource registers each mover name. createNPC builds every character through the
 * overridable V_CreateNPC, puts it in story mode, starts its default animation, converts the mover
 * to world space under the parent transform and teleports it there. Creation happens once, on
 * whichever comes first: PrepareResource when createBeforeEventStart is set, the first update, or
 * a skip. Ending or skipping stops the looping default animations.
 */
using UnityEngine;
using System.Collections.Generic;

public class CreateNPCClip : GameEventClip {
    public bool createBeforeEventStart = false;
    /// <summary>
    /// Guard that lets the three entry points create characters only once.
    /// </summary>
    private bool bCreated = false;
    public List<ClipChaMover> chaMoverList = new List<ClipChaMover>();
    /// <summary>
    /// Indexed in step with chaMoverList; movers beyond its length get no default animation.
    /// </summary>
    public List<ModelAnim> defaultModelAnimList = new List<ModelAnim>();
    /// <summary>
    /// Indexed in step with chaMoverList; createNPC reads one entry per mover, so it must be at
    /// least as long.
    /// </summary>
    public List<CharacterLegion> legionList = new List<CharacterLegion>();

    public CreateNPCClip() {}

    public override void PrepareResource() {
        if (createBeforeEventStart) {
            createNPC();
        }
    }

    protected override void updateClip() {
        createNPC();
        // Creation and the end of the clip happen in the same frame.
        SetClipEnded();
    }

    public override void startClip() {
        base.enabled = true;
    }

    public override void ChangeNPCByActivity(List<string> oriNPCNameList, List<string> newNPCNameList) {
        for (int i = 0; i < oriNPCNameList.Count; ++i) {
            for (int j = 0; j < chaMoverList.Count; ++j) {
                if (chaMoverList[j].name.Contains(oriNPCNameList[i])) {
                    chaMoverList[j].name = chaMoverList[j].name.Replace(oriNPCNameList[i], newNPCNameList[i]);
                }
            }

        }
    }

    public override void registResource(GameEventResource _resource) {
        base.registResource(_resource);
        for (int i = 0; i < chaMoverList.Count; ++i) {
            GameEventResource.RegistChaWithDataString(chaMoverList[i].name);
        }
    }

    protected override void SetClipEnded() {
        base.SetClipEnded();
        for (int i = 0; i < chaMoverList.Count; ++i) {
            if (chaMoverList[i].Character != null && i < defaultModelAnimList.Count) {
                chaMoverList[i].Character.Performer.StopLoopPerform(defaultModelAnimList[i]);
            }
        }
    }

    public override bool skipClip() {
        createNPC();
        for (int i = 0; i < chaMoverList.Count; ++i) {
            if (chaMoverList[i].Character != null && i < defaultModelAnimList.Count) {
                chaMoverList[i].Character.Performer.StopLoopPerform(defaultModelAnimList[i]);
            }
        }

        return enableSkip;
    }

    public override void setToAreaLocal(Transform rootTrans) {
        for (int i = 0; i < chaMoverList.Count; ++i) {
            chaMoverList[i].setToAreaLocal(rootTrans);
        }
    }

    public override void setToAreaWorld(Transform rootTrans) {
        for (int i = 0; i < chaMoverList.Count; ++i) {
            chaMoverList[i].setToAreaWorld(rootTrans);
        }
    }

    protected void createNPC() {

        if (bCreated == true) {
            return;
        }
        bCreated = true;

        Transform conroller = this.transform.parent;
        for (int i = 0; i < chaMoverList.Count; ++i) {
            // createIndex is the mover index; subclasses can use it to tell movers apart.
            CharaControl character = V_CreateNPC(chaMoverList[i].name, i, legionList[i]);
            character.ActionStory(true);
            character.EnableDeleteAfterDead = false;
            if (i < defaultModelAnimList.Count) {
                // death is played once with Perform; every other default animation loops until the
                // clip ends or is skipped.
                if (defaultModelAnimList[i] == ModelAnim.death) {
                    character.Performer.Perform(ModelAnim.death);
                }
                else {
                    character.Performer.LoopPerform(defaultModelAnimList[i]);
                }
            }

            chaMoverList[i].setCharacter(character);
            // The mover's pos and rot are converted in place and remain world values afterwards.
            chaMoverList[i].setToAreaWorld(conroller);
            chaMoverList[i].directMove();
        }
    }

    protected virtual CharaControl V_CreateNPC(string dataKey, int createIndex, CharacterLegion legion) {
        CharaControl character = resource.CreateNPCFromTable(dataKey, legion);
        // Keys starting with "Hero" are marked as hero-table data; all other keys as NPC-table
        // data.
        if (dataKey.StartsWith("Hero")) {
            character.DataSourceType = ChaDataSourceType.FromHeroTable;
        }
        else {
            character.DataSourceType = ChaDataSourceType.FromNPCTable;
        }
        ChaAttriChecker.Instance.AddNormalNPC(character);
        return character; 
    }
}
