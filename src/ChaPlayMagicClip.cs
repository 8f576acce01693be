/*
 * Plays one effect per listed character, all in a single frame of an event. The effect can be a
 * magic by ID, a sweating effect stored on the character, removal of that sweating effect, or a
 * common effect at the character's position. registResource pre-registers every entry's magic ID,
 * and ChangeNPCByActivity renames characters by substring replacement. skipClip carries out only
 * the removals, so no sweat effect is left behind after a skip.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChaPlayMagicClip : GameEventClip {
    [System.Serializable]
    public class ChaEffectData {
        public string chaName = string.Empty;
        /// <summary>
        /// Selects the branch in updateClip; any value other than MagicEffect, Sweating and
        /// CancelSewating falls through to showing comEffectType.
        /// </summary>
        public EffectType effectType;

        /// <summary>
        /// Only MagicEffect entries play this ID, but registResource registers it for every entry.
        /// </summary>
        public int magicID;
        public CommonEffectType comEffectType;
    }

    public List<ChaEffectData> chaEffectDataList = new List<ChaEffectData>();
    
    public ChaPlayMagicClip() {}

    public override void ChangeNPCByActivity(List<string> oriNPCNameList, List<string> newNPCNameList) {
        for (int i = 0; i < oriNPCNameList.Count; ++i) {
            for (int j = 0; j < chaEffectDataList.Count; ++j) {
                if (chaEffectDataList[j].chaName.Contains(oriNPCNameList[i])) {
                    chaEffectDataList[j].chaName = chaEffectDataList[j].chaName.Replace(oriNPCNameList[i], newNPCNameList[i]);
                }
            }

        }
    }

    public override void registResource(GameEventResource _resource) {
        base.registResource(_resource);
        for(int i = 0; i  < chaEffectDataList.Count; ++i) {
            GameEventResource.RegisterMagic(chaEffectDataList[i].magicID);
        }
    }

    protected override void updateClip() {

        for (int i = 0; i < chaEffectDataList.Count; ++i) {
            CharaControl cha = resource.getCharacterByName(chaEffectDataList[i].chaName);
            if (cha == null || cha.IsDead) {
                continue;
            }
            if (chaEffectDataList[i].effectType == EffectType.MagicEffect) {
                cha.MyMagicPlayer.PlayMagic(chaEffectDataList[i].magicID);
            }
            else if (chaEffectDataList[i].effectType == EffectType.Sweating) {
                // The effect transform is stored on the character so that a later CancelSewating
                // entry can find and destroy it.
                cha.SweatingEffectTrans = CommonEffectMgr.Instance.GetSweatingEffect();
            }
            else if (chaEffectDataList[i].effectType == EffectType.CancelSewating) {
                if (cha.SweatingEffectTrans != null) {
                    // Destroys the effect object; the character's stored reference is not reset
                    // here.
                    Destroy(cha.SweatingEffectTrans.gameObject);
                }
            }
            else {
                // Passes the character's transform along with its position, so the effect is tied
                // to that character.
                CommonEffectMgr.Instance.Show(chaEffectDataList[i].comEffectType, 
                    cha.MyTrans.position, cha.MyTrans);
            }
            
        }

        SetClipEnded();
    }

    public override bool skipClip() {
        for (int i = 0; i < chaEffectDataList.Count; ++i) {

            // Only removals are replayed on skip; magic and other effects in the list are not
            // played.
            if (chaEffectDataList[i].effectType == EffectType.CancelSewating) {
                CharaControl cha = resource.getCharacterByName(chaEffectDataList[i].chaName);
                if (cha == null || cha.IsDead) {
                    continue;
                }

                if (cha.SweatingEffectTrans != null) {
                    Destroy(cha.SweatingEffectTrans.gameObject);
                }
            }
        }

        return enableSkip;
    }
}
