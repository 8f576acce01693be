/*
 * Makes named characters play a given animation at one moment of an event. updateClip forces each
 * listed animation on every living character it finds and ends in the same frame.
 * ChangeNPCByActivity rewrites character names for substituted NPCs. skipClip keeps death poses
 * consistent when the event is skipped.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChaAnimationClip : GameEventClip {
    [System.Serializable]
    public class ChaAniData {
        public string chaName = string.Empty;
        public ModelAnim eModelAnim = ModelAnim.atkidle;
    }

    public List<ChaAniData> chaAniDataList = new List<ChaAniData>();

    public ChaAnimationClip() {}
    public override void ChangeNPCByActivity(List<string> oriNPCNameList, List<string> newNPCNameList) {
        for (int i = 0; i < oriNPCNameList.Count; ++i) {
            for (int j = 0; j < chaAniDataList.Count; ++j) {
                // Substring replacement: with original "1001" and new "2002", a name "NPC_1001_a"
                // becomes "NPC_2002_a". newNPCNameList needs at least as many entries as
                // oriNPCNameList.
                if (chaAniDataList[j].chaName.Contains(oriNPCNameList[i])) {
                    chaAniDataList[j].chaName = chaAniDataList[j].chaName.Replace(oriNPCNameList[i], newNPCNameList[i]);
                }
            }

        }
    }

    protected override void updateClip() {

        for (int i = 0; i < chaAniDataList.Count; ++i) {
            CharaControl powerPlantBoss = resource.getCharacterByName(chaAniDataList[i].chaName);
            // Characters that are missing or already dead are skipped, so no animation is forced
            // on them.
            if (powerPlantBoss == null || powerPlantBoss.IsDead) {
                continue;
            }
            powerPlantBoss.Performer.ForcePerform(chaAniDataList[i].eModelAnim);
        }

        SetClipEnded();
    }

    protected override void SetEnableSkip() {
        enableSkip = true;
    }

    public override bool skipClip() {
        for (int i = 0; i < chaAniDataList.Count; ++i) {
            CharaControl powerPlantBoss = resource.getCharacterByName(chaAniDataList[i].chaName);

            if (powerPlantBoss == null || powerPlantBoss.IsDead) {
                continue;
            }
            // On skip, death animations are still applied so the end state matches a full play; a
            // character currently playing death for any other entry is reset to atkidle.
            if (chaAniDataList[i].eModelAnim == ModelAnim.death) {
                powerPlantBoss.Performer.ForcePerform(chaAniDataList[i].eModelAnim);
            }
            else  if (powerPlantBoss.Performer.ChaAnimPlayer.IsPlaying(ModelAnim.death)) {
                powerPlantBoss.Performer.ForcePerform(ModelAnim.atkidle);
            }
        }
        return enableSkip;
    }
}
