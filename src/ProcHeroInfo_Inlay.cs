/*
 * Refreshes the five stat-inlay rows of the hero info window and runs the staged full-screen
 * effects that follow level, skill, upgrade, inlay, learn, remove and revolution actions.
 * initFormula must run before updateIpShow, because it fills the limit and amount arrays that
 * updateIpShow indexes by star count and upgrade count. updateIpShow also caches each row's
 * current and maximum value, and updateIpInfo reads those values to build the tooltip. Each play
 * method fills the parallel per-stage arrays _effectNameList, _delList and _audioNameList, sets
 * maxEffectState and calls StartPlayEffect. StartPlayEffect plays stage effectIndex, and
 * DestroyWhenFinish either chains the next stage or restores the screen once a stage's last effect
 * object has stopped. endEffect lets the player skip ahead through the same shared state.
 */
using System.Collections;
using EldaTor;
using UnityEngine;

public partial class ProcHeroInfo
{
    private sealed partial class UIHeroInfo : WndBase
    {
        /// <summary>
        /// Rebuilds the HP, ATK, DEF, REG and CRIT rows with the same steps for each: the cost
        /// label, the fill slider, the cached current and maximum values, and whether the button is
        /// enabled. Slots 0 to 4 of _curInlayValue and _maxInlayValue follow that order, which
        /// matches the type index updateIpInfo expects.
        /// </summary>
        public void updateIpShow()
        {
            // Stores the hero in the shared pc field, which updateDropIcon later reads to look up
            // skill icons.
            pc = PlayerData.instance.pcMgr.GetPC((uint)PlayerData.instance.passID);
            GoodGuyTable goodGuyTable = TableManager.GetTable<GoodGuyTable>();
            GoodGuyRow row = goodGuyTable.GetItem((uint)pc.ID);
            int inlayCost = 0;
            bool isInlayLimit = false;
            bool checkIpEnoughOrLimit = false;
            int inlayCounter = 0;
            //------HP
            inlayCounter = (int)(pc.modHp / inlayAmount_HP[pc.chaData.starNumber - 1, 0]);
            if (_procHeroInfo == null)
                Debug.LogWarning("_procHeroInfo == null");

            inlayCost = _procHeroInfo.calculateInlayCost(inlayCounter);
            // When the cost is at or above the player's money, the number is wrapped in a colour
            // markup pair so it stands out; otherwise the plain number is shown.
            _hpInlayCost.text = (inlayCost >= PlayerData.instance.money) ? "[D23636]" + inlayCost + "[-]" : inlayCost.ToString();
            // The row index is starNumber - 1 and the column index is upgradeCount - 1.
            // initFormula fills only rows 0 to 5 and columns 0 to 9, so starNumber must lie in
            // 1..6 and upgradeCount in 1..10.
            _hpInlaySlider.value = pc.modHp / inlayLimit_HP[pc.chaData.starNumber - 1, row.upgradeCount - 1];
            _curInlayValue[0] = pc.modHp;
            _maxInlayValue[0] = (int)inlayLimit_HP[pc.chaData.starNumber - 1, row.upgradeCount - 1];
            isInlayLimit = (pc.modHp >= inlayLimit_HP[pc.chaData.starNumber - 1, row.upgradeCount - 1]);
            // The button is disabled when the player has no ip left (zero or below) or when the
            // stat has reached its limit. Only when neither holds does SetButton receive true.
            checkIpEnoughOrLimit = (PlayerData.instance.ip <= 0) ? true : isInlayLimit;
            // At the limit, the cost text is replaced by dashes, overwriting the number set a few
            // lines earlier.
            if (isInlayLimit)
            {
                _hpInlayCost.text = " ---";
            }
            UIButtonExt.SetButton(_hpInlayBtn.GetComponent<UIButton>(), (!checkIpEnoughOrLimit));
            //------ATK
            inlayCounter = (int)(pc.modAtk / inlayAmount_ATK[pc.chaData.starNumber - 1, 0]);
            inlayCost = _procHeroInfo.calculateInlayCost(inlayCounter);
            _atkInlayCost.text = (inlayCost >= PlayerData.instance.money) ? "[D23636]" + inlayCost + "[-]" : inlayCost.ToString();
            _atkInlaySlider.value = pc.modAtk / inlayLimit_ATK[pc.chaData.starNumber - 1, row.upgradeCount - 1];
            _curInlayValue[1] = pc.modAtk;
            _maxInlayValue[1] = (int)inlayLimit_ATK[pc.chaData.starNumber - 1, row.upgradeCount - 1];
            isInlayLimit = (pc.modAtk >= inlayLimit_ATK[pc.chaData.starNumber - 1, row.upgradeCount - 1]);
            checkIpEnoughOrLimit = (PlayerData.instance.ip <= 0) ? true : isInlayLimit;
            if (isInlayLimit)
            {
                _atkInlayCost.text = " ---";
            }
            UIButtonExt.SetButton(_atkInlayBtn.GetComponent<UIButton>(), (!checkIpEnoughOrLimit));
            //------DEF
            inlayCounter = (int)(pc.modDef / inlayAmount_DEF[pc.chaData.starNumber - 1, 0]);
            inlayCost = _procHeroInfo.calculateInlayCost(inlayCounter);
            _defInlayCost.text = (inlayCost >= PlayerData.instance.money) ? "[D23636]" + inlayCost + "[-]" : inlayCost.ToString();
            _defInlaySlider.value = pc.modDef / inlayLimit_DEF[pc.chaData.starNumber - 1, row.upgradeCount - 1];
            _curInlayValue[2] = pc.modDef;
            _maxInlayValue[2] = (int)inlayLimit_DEF[pc.chaData.starNumber - 1, row.upgradeCount - 1];
            isInlayLimit = (pc.modDef >= inlayLimit_DEF[pc.chaData.starNumber - 1, row.upgradeCount - 1]);
            checkIpEnoughOrLimit = (PlayerData.instance.ip <= 0) ? true : isInlayLimit;
            if (isInlayLimit)
            {
                _defInlayCost.text = " ---";
            }
            UIButtonExt.SetButton(_defInlayBtn.GetComponent<UIButton>(), (!checkIpEnoughOrLimit));
            //------REG
            inlayCounter = (int)(pc.modRecover / inlayAmount_REG[pc.chaData.starNumber - 1, 0]);
            inlayCost = _procHeroInfo.calculateInlayCost(inlayCounter);
            _recoverInlayCost.text = (inlayCost >= PlayerData.instance.money) ? "[D23636]" + inlayCost + "[-]" : inlayCost.ToString();
            _recoverInlaySlider.value = pc.modRecover / inlayLimit_REG[pc.chaData.starNumber - 1, row.upgradeCount - 1];
            _curInlayValue[3] = pc.modRecover;
            _maxInlayValue[3] = (int)inlayLimit_REG[pc.chaData.starNumber - 1, row.upgradeCount - 1];
            isInlayLimit = (pc.modRecover >= inlayLimit_REG[pc.chaData.starNumber - 1, row.upgradeCount - 1]);
            checkIpEnoughOrLimit = (PlayerData.instance.ip <= 0) ? true : isInlayLimit;
            if (isInlayLimit)
            {
                _recoverInlayCost.text = " ---";
            }
            UIButtonExt.SetButton(_recoverInlayBtn.GetComponent<UIButton>(), (!checkIpEnoughOrLimit));
            //------CRIT
            inlayCounter = (int)(pc.modComboDmg / inlayAmount_CRIT[pc.chaData.starNumber - 1, 0]);
            inlayCost = _procHeroInfo.calculateInlayCost(inlayCounter);
            _critInlayCost.text = (inlayCost >= PlayerData.instance.money) ? "[D23636]" + inlayCost + "[-]" : inlayCost.ToString();
            _critInlaySlider.value = pc.modComboDmg / inlayLimit_CRIT[pc.chaData.starNumber - 1, row.upgradeCount - 1];
            _curInlayValue[4] = pc.modComboDmg;
            _maxInlayValue[4] = (int)inlayLimit_CRIT[pc.chaData.starNumber - 1, row.upgradeCount - 1];
            isInlayLimit = (pc.modComboDmg >= inlayLimit_CRIT[pc.chaData.starNumber - 1, row.upgradeCount - 1]);
            checkIpEnoughOrLimit = (PlayerData.instance.ip <= 0) ? true : isInlayLimit;
            if (isInlayLimit)
            {
                _critInlayCost.text = " ---";
            }
            UIButtonExt.SetButton(_critInlayBtn.GetComponent<UIButton>(), (!checkIpEnoughOrLimit));
        }

        /// <summary>
        /// Builds the tooltip for stat slot type (0 HP, 1 ATK, 2 DEF, 3 REG, 4 CRIT). It uses a
        /// per-type string id at 153 + type, a shared line, and a format string filled with the
        /// values updateIpShow cached for that slot, so it shows stale numbers if called before
        /// updateIpShow.
        /// </summary>
        public void updateIpInfo(int type)
        {
            _inlayTip.text = TableManager.GetString((uint)(153 + type)) + "\n\n"
                             + TableManager.GetString(167) + "\n"
                             + string.Format(TableManager.GetString(168), _curInlayValue[type], _maxInlayValue[type]);
        }

        /// <summary>
        /// Picks one of the five per-type experience columns of a level row. expType 1 to 5 selects
        /// type1Exp to type5Exp, and any other value yields 0.
        /// </summary>
        private int getExpByType(LevelRow levelData, int expType)
        {
            switch (expType)
            {
                case 1:
                    return levelData.type1Exp;
                case 2:
                    return levelData.type2Exp;
                case 3:
                    return levelData.type3Exp;
                case 4:
                    return levelData.type4Exp;
                case 5:
                    return levelData.type5Exp;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Copies formula rows into the inlay limit and amount arrays. Each stat uses a block of
        /// six consecutive formula ids, one per star row, so row i of every array belongs to star
        /// count i + 1.
        /// </summary>
        public void initFormula()
        {
            // Limit blocks start at ids 119 (HP), 125 (ATK), 131 (DEF), 137 (CRIT) and 143 (REG).
            // Each row's param1 to param10 become columns 0 to 9, which updateIpShow indexes by
            // upgradeCount - 1.
            for (int i = 0; i < 6; ++i)
            {
                formulaData = formulaTable.GetItem((uint)(119 + i));
                inlayLimit_HP[i, 0] = formulaData.param1;
                inlayLimit_HP[i, 1] = formulaData.param2;
                inlayLimit_HP[i, 2] = formulaData.param3;
                inlayLimit_HP[i, 3] = formulaData.param4;
                inlayLimit_HP[i, 4] = formulaData.param5;
                inlayLimit_HP[i, 5] = formulaData.param6;
                inlayLimit_HP[i, 6] = formulaData.param7;
                inlayLimit_HP[i, 7] = formulaData.param8;
                inlayLimit_HP[i, 8] = formulaData.param9;
                inlayLimit_HP[i, 9] = formulaData.param10;

                formulaData = formulaTable.GetItem((uint)(125 + i));
                inlayLimit_ATK[i, 0] = formulaData.param1;
                inlayLimit_ATK[i, 1] = formulaData.param2;
                inlayLimit_ATK[i, 2] = formulaData.param3;
                inlayLimit_ATK[i, 3] = formulaData.param4;
                inlayLimit_ATK[i, 4] = formulaData.param5;
                inlayLimit_ATK[i, 5] = formulaData.param6;
                inlayLimit_ATK[i, 6] = formulaData.param7;
                inlayLimit_ATK[i, 7] = formulaData.param8;
                inlayLimit_ATK[i, 8] = formulaData.param9;
                inlayLimit_ATK[i, 9] = formulaData.param10;

                formulaData = formulaTable.GetItem((uint)(131 + i));
                inlayLimit_DEF[i, 0] = formulaData.param1;
                inlayLimit_DEF[i, 1] = formulaData.param2;
                inlayLimit_DEF[i, 2] = formulaData.param3;
                inlayLimit_DEF[i, 3] = formulaData.param4;
                inlayLimit_DEF[i, 4] = formulaData.param5;
                inlayLimit_DEF[i, 5] = formulaData.param6;
                inlayLimit_DEF[i, 6] = formulaData.param7;
                inlayLimit_DEF[i, 7] = formulaData.param8;
                inlayLimit_DEF[i, 8] = formulaData.param9;
                inlayLimit_DEF[i, 9] = formulaData.param10;

                formulaData = formulaTable.GetItem((uint)(137 + i));
                inlayLimit_CRIT[i, 0] = formulaData.param1;
                inlayLimit_CRIT[i, 1] = formulaData.param2;
                inlayLimit_CRIT[i, 2] = formulaData.param3;
                inlayLimit_CRIT[i, 3] = formulaData.param4;
                inlayLimit_CRIT[i, 4] = formulaData.param5;
                inlayLimit_CRIT[i, 5] = formulaData.param6;
                inlayLimit_CRIT[i, 6] = formulaData.param7;
                inlayLimit_CRIT[i, 7] = formulaData.param8;
                inlayLimit_CRIT[i, 8] = formulaData.param9;
                inlayLimit_CRIT[i, 9] = formulaData.param10;

                formulaData = formulaTable.GetItem((uint)(143 + i));
                inlayLimit_REG[i, 0] = formulaData.param1;
                inlayLimit_REG[i, 1] = formulaData.param2;
                inlayLimit_REG[i, 2] = formulaData.param3;
                inlayLimit_REG[i, 3] = formulaData.param4;
                inlayLimit_REG[i, 4] = formulaData.param5;
                inlayLimit_REG[i, 5] = formulaData.param6;
                inlayLimit_REG[i, 6] = formulaData.param7;
                inlayLimit_REG[i, 7] = formulaData.param8;
                inlayLimit_REG[i, 8] = formulaData.param9;
                inlayLimit_REG[i, 9] = formulaData.param10;
            }

            // Amount blocks start at ids 149, 155, 161, 167 and 173 in the same stat order, and
            // keep only param1 to param3. Of these columns, updateIpShow reads only column 0.
            for (int i = 0; i < 6; ++i)
            {
                formulaData = formulaTable.GetItem((uint)(149 + i));
                inlayAmount_HP[i, 0] = formulaData.param1;
                inlayAmount_HP[i, 1] = formulaData.param2;
                inlayAmount_HP[i, 2] = formulaData.param3;

                formulaData = formulaTable.GetItem((uint)(155 + i));
                inlayAmount_ATK[i, 0] = formulaData.param1;
                inlayAmount_ATK[i, 1] = formulaData.param2;
                inlayAmount_ATK[i, 2] = formulaData.param3;

                formulaData = formulaTable.GetItem((uint)(161 + i));
                inlayAmount_DEF[i, 0] = formulaData.param1;
                inlayAmount_DEF[i, 1] = formulaData.param2;
                inlayAmount_DEF[i, 2] = formulaData.param3;

                formulaData = formulaTable.GetItem((uint)(167 + i));
                inlayAmount_CRIT[i, 0] = formulaData.param1;
                inlayAmount_CRIT[i, 1] = formulaData.param2;
                inlayAmount_CRIT[i, 2] = formulaData.param3;

                formulaData = formulaTable.GetItem((uint)(173 + i));
                inlayAmount_REG[i, 0] = formulaData.param1;
                inlayAmount_REG[i, 1] = formulaData.param2;
                inlayAmount_REG[i, 2] = formulaData.param3;
            }
        }

        //-------------------------------------------------------------EldaTor---------------------------------------------------------------------------
        private void clearScreen()
        {
            // Hides the player info bar and the return button, and snaps the four edge tweens back
            // to their start. The closing branches of DestroyWhenFinish and endEffect play these
            // tweens forward and show the bar again.
            MainBaseBehaviour.procMgr.SetPlayerInfoVisible(false);
            MainBaseBehaviour.procMgr.showReturn(false);
            _upTween.ResetToBeginning();
            _downTween.ResetToBeginning();
            _leftTween.ResetToBeginning();
            _rightTween.ResetToBeginning();
        }

        /// <summary>
        /// Two stages: the level-up effect, which also calls RotateModel, then the success effect,
        /// which calls ShowAddExpAmount to start the experience result slider.
        /// </summary>
        public void playAddLevelExpEffect()
        {
            clearScreen();
            _effectNameList[0] = new string[] { "fx_lvup" };
            _effectNameList[1] = new string[] { "fx_Success" };
            _delList[0] = new CustomDel[] { RotateModel };
            _delList[1] = new CustomDel[] { ShowAddExpAmount };
            _audioNameList[0] = new[] { "Audio/Music/a2d_UIfxse100" };
            _audioNameList[1] = new[] { "Audio/Music/a2d_UIfxse105" };
            maxEffectState = 2;
            StartPlayEffect(null);
        }

        /// <summary>
        /// A single stage that leaves the surrounding screen visible, since clearScreen is not
        /// called. It resets effectIndex itself before starting.
        /// </summary>
        public void playAddSkillExpEffect()
        {
            _effectNameList[0] = new string[] { "fx_skillup" };
            _delList[0] = new CustomDel[] { SkillExpUp };
            _audioNameList[0] = new[] { "Audio/Music/a2d_UIfxse100" };
            effectIndex = 0;
            maxEffectState = 1;
            StartPlayEffect();
        }

        /// <summary>
        /// Two stages: the evolution effect, which starts the model reload, then the success effect
        /// with the evolution banner.
        /// </summary>
        public void playUpgradeEffect()
        {
            clearScreen();
            _effectNameList[0] = new string[] { "fx_evolution" };
            _effectNameList[1] = new string[] { "fx_Success" };
            _delList[0] = new CustomDel[] { StartReloadModel };
            _delList[1] = new CustomDel[] { ShowUpgradeSuccess };
            _audioNameList[0] = new[] { "Audio/Music/a2d_UIfxse101" };
            _audioNameList[1] = new[] { "Audio/Music/a2d_UIfxse105" };
            maxEffectState = 2;
            StartPlayEffect(null);
        }

        /// <summary>
        /// Plays the chosen stat's inlay effect and a shared second effect together in one stage.
        /// inlayType 0 to 4 follows the same stat order as the slider rows.
        /// </summary>
        public void playInlayEffect()
        {
            string inlayName = string.Empty;
            switch (inlayType)
            {
                case 0:
                    inlayName = "fx_InlayHP";
                    break;
                case 1:
                    inlayName = "fx_InlayAttack";
                    break;
                case 2:
                    inlayName = "fx_InlayDefense";
                    break;
                case 3:
                    inlayName = "fx_InlayReply";
                    break;
                case 4:
                    inlayName = "fx_InlayBatter";
                    break;
            }
            // Both names sit in stage 0. The first has no callback but carries the sound, and the
            // second has no sound but triggers RotateModel. StartPlayEffect spawns the first with
            // lastOne false and the second with lastOne true.
            _effectNameList[0] = new[] { inlayName, "fx_InlayMagic" };
            _delList[0] = new CustomDel[] { null, RotateModel };
            _audioNameList[0] = new[] { "Audio/Music/a2d_UIfxse102", null };
            effectIndex = 0;
            // With maxEffectState 0, the index after this one stage (1) is already past it. Each
            // spawned object's DestroyWhenFinish therefore goes straight to the restoring branch
            // instead of chaining a stage.
            maxEffectState = 0;
            StartPlayEffect();
        }

        /// <summary>
        /// Two stages: the spiral effect with the dropping skill icon, then the success banner
        /// picked by successType.
        /// </summary>
        public void playLearnEffect()
        {
            clearScreen();
            _effectNameList[0] = new string[] { "FX_SkillLearnSpiral" };
            _effectNameList[1] = new string[] { "fx_Success" };
            _delList[0] = new CustomDel[] { updateDropIcon };
            _delList[1] = new CustomDel[] { ShowLearnSuccess };
            _audioNameList[0] = new[] { "Audio/Music/a2d_UIfxse103" };
            _audioNameList[1] = new[] { "Audio/Music/a2d_UIfxse105" };
            effectIndex = 0;
            maxEffectState = 2;
            StartPlayEffect(null);
        }

        /// <summary>
        /// Two stages: the smoke effect whose callback sends the extract request and destroys the
        /// model, then a second stage whose callback is empty.
        /// </summary>
        public void playRemoveEffect()
        {
            clearScreen();
            _effectNameList[0] = new string[] { "UIFX_DestroySmoke" };
            _effectNameList[1] = new string[] { string.Empty };
            _delList[0] = new CustomDel[] { onRemoveEffect };
            _delList[1] = new CustomDel[] { afterRemoveEffect };
            _audioNameList[0] = new[] { "Audio/Music/a2d_UIfxse100" };
            _audioNameList[1] = new[] { string.Empty };
            effectIndex = 0;
            maxEffectState = 2;
            StartPlayEffect(null);
        }

        /// <summary>
        /// A single stage spawned under the revolution panel's skill node rather than under the
        /// window's parent.
        /// </summary>
        public void playRevolutionEffect()
        {
            _effectNameList[0] = new string[] { "fx_skillAwake" };
            _delList[0] = new CustomDel[] { onRevolutionEffect };
            _audioNameList[0] = new[] { "Audio/Music/a2d_UIfxse100" };
            effectIndex = 0;
            maxEffectState = 1;
            // The parent applies only to this call. Any later stage started by DestroyWhenFinish
            // passes no parent, which does not arise here because maxEffectState is 1.
            StartPlayEffect(_procHeroInfo._uiRevolutionInfo.GetPanelGameObj().transform.Find("Main/Skill"));
        }

        /// <summary>
        /// Plays stage effectIndex. For each non-null name in the stage, it invokes the matching
        /// callback with setState true, plays the matching clip when sound is enabled, and spawns
        /// the effect. The last name in the array, or the last one before a null slot, is spawned
        /// with lastOne true; then effectIndex advances and the loop ends, so names after a null
        /// slot in that stage are never reached.
        /// </summary>
        public void StartPlayEffect(Transform parent = null)
        {
            var procShortCut = MainBaseBehaviour.procMgr.GetRegularProc(eProcID.Shortcut) as ProcShotcut;
            // Turns off the model collider, turns on the window-wide collider and hides the
            // shortcut proc so the hero view takes no input during the effect. The restoring
            // branches undo all three.
            _modelCollider.SetActive(false);
            _procHeroInfo._uiHeroInfoCollider.visible = true;
            procShortCut.visible = false;
            if (_effectNameList == null)
            {
                Debug.Log("something wrong~1");
                effectIndex = maxEffectState - 1;
            }
            if (_effectNameList[effectIndex] == null)
            {
                Debug.Log("something wrong~2");
                effectIndex = maxEffectState - 1;
            }
            for (int i = 0; i < _effectNameList[effectIndex].Length; ++i)
            {
                if (_effectNameList[effectIndex][i] != null)
                {
                    if (_delList[effectIndex][i] != null)
                    {
                        // The callback runs before its effect is spawned, so result panels and
                        // model animations start together with the particles.
                        _delList[effectIndex][i].Invoke(successType, addAmount, true);
                    }
                    if (_audioNameList[effectIndex][i] != null && gDefines.EnableSound)
                    {
                        // The clip path is loaded through Resources on each play. A null result,
                        // such as a missing asset, just skips the sound.
                        var effectAudio = Resources.Load(_audioNameList[effectIndex][i]) as AudioClip;
                        if (effectAudio != null)
                        {
                            AudioSource.PlayClipAtPoint(effectAudio, Vector3.zero,
                                GameAudioMgr.Instance.SoundVolume);
                        }
                    }
                    // Reaching the end of the array marks this effect as the stage's last one. Its
                    // completion coroutine is then the only one that can start the next stage.
                    if (i >= _effectNameList[effectIndex].Length - 1)
                    {
                        playEffect(_effectNameList[effectIndex][i], true, parent);
                        ++effectIndex;
                        break;
                    }
                    // A null next slot also ends the stage, so arrays can be padded with nulls
                    // after the last effect.
                    if (_effectNameList[effectIndex][i + 1 ] == null)
                    {
                        playEffect(_effectNameList[effectIndex][i], true, parent);
                        ++effectIndex;
                        break;
                    }
                    // Effects that are not last are spawned with lastOne false. Their coroutines
                    // only clean up after themselves and never advance the sequence.
                    playEffect(_effectNameList[effectIndex][i], false, parent);
                }
            }
        }

        /// <summary>
        /// Instantiates an effect prefab from the card-exp effect folder, tracks it in curEffectObj
        /// and hands it to DestroyWhenFinish. When the prefab is not found, nothing is spawned and
        /// no completion coroutine starts.
        /// </summary>
        public void playEffect(string fileName, bool lastOne, Transform parent = null)
        {
            var uiEffectPrefab = Resources.Load("FX/UIEffect/CardExp/" + fileName);
            if (uiEffectPrefab != null)
            {
                var uiEffectObj = Object.Instantiate(uiEffectPrefab) as GameObject;
                // Tracking the object lets endEffect destroy every running effect when the player
                // skips.
                curEffectObj.Add(uiEffectObj);
                var uiEffectObjTransform = uiEffectObj.transform;
                // The prefab's local position and scale are read before reparenting, because
                // assigning transform.parent keeps the world position and would otherwise change
                // these local values.
                var oldPos = uiEffectObjTransform.localPosition;
                var oldScale = uiEffectObjTransform.localScale;
                if (parent != null)
                {
                    // Under an explicit parent, the effect is centred on it at unit scale.
                    uiEffectObjTransform.parent = parent;
                    uiEffectObjTransform.localPosition = new Vector3(0f, 0f, 0f);
                    uiEffectObjTransform.localScale = new Vector3(1f, 1f, 1f);
                }
                else
                {
                    // Without a parent, the effect sits beside the window panel and keeps the
                    // offset and scale authored in the prefab.
                    uiEffectObjTransform.parent = _panelTransform.parent;
                    uiEffectObjTransform.localPosition = oldPos;
                    uiEffectObjTransform.localScale = oldScale;
                }
                uiEffectObj.SetActive(true);
                Main.Instance.StartCoroutine(DestroyWhenFinish(uiEffectObj, lastOne));
            }
        }

        /// <summary>
        /// Waits until the effect object has stopped, cleans it up, and then either starts the next
        /// stage or restores the screen.
        /// </summary>
        IEnumerator DestroyWhenFinish(GameObject uiEffectObj, bool lastOne)
        {
            // When the experience result panel is showing, the wait also covers the slider's
            // count-up, and the screen is held for two more seconds afterwards.
            if (_resultObj.activeSelf)
            {
                while ((!allEffectStopped(uiEffectObj)) || !_resultSlider.IsResultProcessFinished)
                {
                    // Setting the index to the stage count on every frame means that, after this
                    // wait, the coroutine takes the restoring branch instead of chaining another
                    // stage.
                    effectIndex = maxEffectState;//force to finish all effect
                    yield return 0;
                }
                Debug.LogWarning("wait 2s");
                yield return new WaitForSeconds(2f);
            }
            else
            {
                while (!allEffectStopped(uiEffectObj))
                {
                    yield return 0;
                }
            }
            // These panels are hidden after any effect finishes, including effects that were not
            // last in their stage.
            _addExpShowObj.SetActive(false);
            _successShowObj.SetActive(false);

            Object.Destroy(uiEffectObj);
            curEffectObj.Remove(uiEffectObj);
            // Only the stage's last effect starts the next stage. Other effects that end while
            // stages remain just disappear.
            if (effectIndex < maxEffectState)
            {
                if (lastOne)
                {
                    StartPlayEffect();
                }
            }
            else
            {
                // The restoring branch: callbacks are released, the edge tweens play back in,
                // input and the shortcut proc return, effectIndex goes back to 0 and a waiting
                // tutorial step is released.
                ReleaseDelList();
                _upTween.PlayForward();
                _downTween.PlayForward();
                _leftTween.PlayForward();
                _rightTween.PlayForward();
                UIAudio.Instance.StopLoopSound();
                _modelCollider.SetActive(true);
                _procHeroInfo._uiHeroInfoCollider.visible = false;
                effectIndex = 0;
                MainBaseBehaviour.procMgr.SetPlayerInfoVisible(true);
                MainBaseBehaviour.procMgr.SetPlayerInfoTweenPlay(true);
                MainBaseBehaviour.procMgr.showReturn(true);
                var procShortCut = MainBaseBehaviour.procMgr.GetRegularProc(eProcID.Shortcut) as ProcShotcut;
                procShortCut.visible = true;
                UITutorialWaitStep.FinishWait = true;
            }
        }

        /// <summary>
        /// Waits two seconds after a skip has forced the result slider to its end, then calls
        /// endEffect again. Because effectIndex now equals maxEffectState, that second call takes
        /// the restoring branch.
        /// </summary>
        IEnumerator WaitForWhile()
        {
            yield return new WaitForSeconds(2f);
            endEffect();
        }

        /// <summary>
        /// Skips the running sequence. It stops the model animation, destroys every tracked effect
        /// object, and then either jumps to the final stage's state or, if already there, restores
        /// the screen at once.
        /// </summary>
        public void endEffect()
        {
            var modelNode = _procHeroInfo.uiChaModelLoaderObj.transform;
            modelNode.Find("ModelPos/Pos1").transform.localRotation = new Quaternion(0f, 180f, 0f, 0f);
            modelNode.Find("ModelPos").GetComponent<Animator>().enabled = false;

            if (curEffectObj.Count != 0)
            {
                // The list is walked from the end so that RemoveAt does not shift entries still to
                // be visited. Null entries are left in place.
                for (int i = curEffectObj.Count - 1; i >= 0; --i)
                {
                    if (curEffectObj[i] != null)
                    {
                        Object.Destroy(curEffectObj[i]);
                        curEffectObj.RemoveAt(i);
                    }
                }
            }

            // This first call while stages remain marks the sequence done and replays only the
            // final stage's callbacks and sounds, without spawning effects, so its panels still
            // appear.
            if (effectIndex < maxEffectState)
            {
                effectIndex = maxEffectState;
                // maxEffectState - 1 is the final stage. For example, after playLearnEffect this
                // is stage 1, whose ShowLearnSuccess shows the banner.
                for (int i = 0; i < _effectNameList[maxEffectState - 1].Length; ++i)
                {
                    if (_effectNameList[maxEffectState - 1][i] != null)
                    {
                        if (_delList[maxEffectState - 1][i] != null)
                        {
                            _delList[maxEffectState - 1][i].Invoke(successType, addAmount, true);
                        }
                        if (_audioNameList[maxEffectState - 1][i] != null && gDefines.EnableSound)
                        {
                            var effectAudio = Resources.Load(_audioNameList[maxEffectState - 1][i]) as AudioClip;
                            if (effectAudio != null)
                            {
                                AudioSource.PlayClipAtPoint(effectAudio, Vector3.zero,
                                    GameAudioMgr.Instance.SoundVolume);
                            }
                        }
                    }
                }
                
                // When a result slider is running, it is jumped to its end and the screen closes
                // through WaitForWhile two seconds later. Otherwise, the sequence waits for
                // another endEffect call.
                if (_resultSlider.ExpType != EXPType.NoneExp)
                {
                    UIAudio.Instance.StopLoopSound();
                    _resultSlider.DirectDoneResultProcess();
                    Main.Instance.StartCoroutine(WaitForWhile());
                }
            }
            else
            {
                // Reached once effectIndex is at or past maxEffectState. Besides the usual
                // restoring steps, it stops coroutines on Main and clears the result, success and
                // skill-exp panels directly. allEffectStopped returns false for destroyed objects,
                // so completion coroutines watching them would otherwise keep waiting.
                ReleaseDelList();
                Main.Instance.StopCoroutineAll();
                UIAudio.Instance.StopLoopSound();
                GameAudioMgr.Instance.StopSound();
                _upTween.PlayForward();
                _downTween.PlayForward();
                _leftTween.PlayForward();
                _rightTween.PlayForward();
                _modelCollider.SetActive(true);
                _procHeroInfo._uiHeroInfoCollider.visible = false;
                _successShowObj.SetActive(false);
                _resultObj.SetActive(false);
                _skillAddExpObj.SetActive(false);
                effectIndex = 0;
                MainBaseBehaviour.procMgr.SetPlayerInfoVisible(true);
                MainBaseBehaviour.procMgr.SetPlayerInfoTweenPlay(true);
                MainBaseBehaviour.procMgr.showReturn(true);
                var procShortCut = MainBaseBehaviour.procMgr.GetRegularProc(eProcID.Shortcut) as ProcShotcut;
                procShortCut.visible = true;
            }
        }

        /// <summary>
        /// Returns true only when every ParticleSystem under the object has stopped; an object with
        /// no particle systems counts as stopped. A missing or destroyed object returns false.
        /// </summary>
        public bool allEffectStopped(GameObject uiEffectObj)
        {
            if (!uiEffectObj)
            {
                return false;
            }
            bool isAnyStopped = true;
            var ps = uiEffectObj.GetComponentsInChildren<ParticleSystem>();
            for (int i = 0; i < ps.Length; ++i)
            {
                if (ps[i] != null)
                {
                    // The flag stays true only while every system checked so far is stopped, and a
                    // null entry forces it to false.
                    isAnyStopped = isAnyStopped && ps[i].isStopped;
                }
                else
                {
                    isAnyStopped = false;
                }
            }
            return isAnyStopped;
        }

        /// <summary>
        /// Starts the model reload with a two-second wait on Main's coroutine runner. The delegate
        /// arguments are ignored.
        /// </summary>
        public void StartReloadModel(int successState, int amount, bool setState)
        {
            Main.Instance.StartCoroutine(_procHeroInfo.ReloadModelAndWait(2.0f));
        }

        /// <summary>
        /// Opens the skill level-up view for the skill in the shared skillID field.
        /// </summary>
        public void SkillExpUp(int successState, int amount, bool setState)
        {
            // passSkillIndex values below 3 address active skills directly; higher values address
            // passive skills counted from 3. For example, 4 becomes passive index 1.
            bool useActiveSkill = (PlayerData.instance.passSkillIndex < 3);
            int skillIndex = 0;
            if (useActiveSkill)
            {
                skillIndex = PlayerData.instance.passSkillIndex;
            }
            else
            {
                skillIndex = PlayerData.instance.passSkillIndex - 3;
            }

            _procHeroInfo._uiSkillLevelUp.initInfo(skillID, useActiveSkill, skillIndex);
        }

        /// <summary>
        /// Resets the first model's rotation and turns on the ModelPos animator. endEffect later
        /// turns it off again.
        /// </summary>
        public void RotateModel(int successState, int amount, bool setState)
        {
            _procHeroInfo.modelHandlers[0].ModelTrans.localRotation = Quaternion.identity;
            var objTrans = _procHeroInfo.uiChaModelLoaderObj.transform.Find("ModelPos");
            if (objTrans != null)
            {
                var animController = objTrans.GetComponent<Animator>();
                animController.enabled = true;
                animController.Play(0);
            }
        }

        /// <summary>
        /// With setState true, it plays the victory animation, loads the experience slider with the
        /// stored old level, old experience and addAmount, and shows the success banner for
        /// successState. In every case, the success panel's active state ends up equal to setState.
        /// </summary>
        public void ShowAddExpAmount(int successState, int amount, bool setState)
        {
            if (setState)
            {
                if (_procHeroInfo.modelHandlers.Length > 0 && _procHeroInfo.modelHandlers[0] != null)
                {
                    _procHeroInfo.modelHandlers[0].PlayAnim(ModelAnim.victory);
                }
                PC hero = PlayerData.instance.pcMgr.GetPC((uint)PlayerData.instance.passID);

                GoodGuyRow goodGuyRow = TableManager.GetItem<GoodGuyTable, GoodGuyRow>((uint)hero.ID);
                // Hero experience types 1 to 5 map to the matching slider curve. Any other value
                // leaves the slider's previous ExpType in place.
                switch (goodGuyRow.expType)
                {
                    case 1:
                        _resultSlider.ExpType = EXPType.type1Exp;
                        break;
                    case 2:
                        _resultSlider.ExpType = EXPType.type2Exp;
                        break;
                    case 3:
                        _resultSlider.ExpType = EXPType.type3Exp;
                        break;
                    case 4:
                        _resultSlider.ExpType = EXPType.type4Exp;
                        break;
                    case 5:
                        _resultSlider.ExpType = EXPType.type5Exp;
                        break;
                }
                // The slider is given the addAmount field rather than the amount argument, though
                // StartPlayEffect and endEffect pass that same field.
                _resultSlider.SetData(oldLevel, oldExp, addAmount, hero.levelLimit);
                _resultObj.SetActive(true);
                // DestroyWhenFinish and endEffect both check the slider started here: the first
                // waits for it to finish, and the second forces it to its end.
                _resultSlider.StartProcessResult();

                var showTransform = _successShowObj.transform;
                showTransform.Find("EvolutionSuccess").gameObject.SetActive(false);
                showTransform.Find("ReformSuccess").gameObject.SetActive(false);
                // Only the child matching successState stays active: 0, 1 or 2 selects Success_1,
                // Success_2 or Success_3. Any other value hides all three. Every child's tweens
                // restart either way.
                for (int i = 0; i < 3; ++i)
                {
                    var successTransform = showTransform.Find("Success_" + (i + 1));
                    successTransform.gameObject.SetActive(successState == i);
                    var posTween = successTransform.GetComponent<TweenPosition>();
                    posTween.ResetToBeginning();
                    posTween.PlayForward();
                    var scaleTween = successTransform.GetComponent<TweenScale>();
                    scaleTween.ResetToBeginning();
                    scaleTween.PlayForward();
                }
                
            }
            _successShowObj.SetActive(setState);
        }

        /// <summary>
        /// Always sets up the evolution banner and hides the numbered success banners, whatever
        /// setState is; only the final line depends on setState.
        /// </summary>
        public void ShowUpgradeSuccess(int successState, int amount, bool setState)
        {
            if (_procHeroInfo.modelHandlers.Length > 0 && _procHeroInfo.modelHandlers[0] != null)
            {
                _procHeroInfo.modelHandlers[0].PlayAnim(ModelAnim.victory);
            }
            var showTransform = _successShowObj.transform;
            var evoSuccessTransform = showTransform.Find("EvolutionSuccess");
            evoSuccessTransform.gameObject.SetActive(true);
            showTransform.Find("ReformSuccess").gameObject.SetActive(false);
            var posTween = evoSuccessTransform.GetComponent<TweenPosition>();
            posTween.ResetToBeginning();
            posTween.PlayForward();
            var scaleTween = evoSuccessTransform.GetComponent<TweenScale>();
            scaleTween.ResetToBeginning();
            scaleTween.PlayForward();
            for (int i = 0; i < 3; ++i)
            {
                var successTransform = showTransform.Find("Success_" + (i + 1));
                successTransform.gameObject.SetActive(false);
            }
            _successShowObj.SetActive(setState);
        }

        /// <summary>
        /// Same banner choice as ShowAddExpAmount, without the model animation or experience
        /// slider.
        /// </summary>
        public void ShowLearnSuccess(int successState, int amount, bool setState)
        {
            if (setState)
            {
                var showTransform = _successShowObj.transform;
                showTransform.Find("EvolutionSuccess").gameObject.SetActive(false);
                showTransform.Find("ReformSuccess").gameObject.SetActive(false);
                for (int i = 0; i < 3; ++i)
                {
                    var successTransform = showTransform.Find("Success_" + (i + 1));
                    successTransform.gameObject.SetActive(successState == i);
                    var posTween = successTransform.GetComponent<TweenPosition>();
                    posTween.ResetToBeginning();
                    posTween.PlayForward();
                    var scaleTween = successTransform.GetComponent<TweenScale>();
                    scaleTween.ResetToBeginning();
                    scaleTween.PlayForward();
                }
            }
            _successShowObj.SetActive(setState);
        }

        /// <summary>
        /// Loads the learned skill's icon into the drop sprite and plays its fall with a one-second
        /// delay. isActive_effect decides whether skillIndex_effect names an active or passive
        /// skill.
        /// </summary>
        public void updateDropIcon(int successState, int amount, bool setState)
        {
            ActiveSkillInfo aSkillInfo;
            PassiveSkillInfo pSkillInfo;
            if (isActive_effect)
            {
                aSkillInfo = pc.GetActiveSkillInfo(skillIndex_effect);
                IconLoader.Instance.loadIcon(aSkillInfo.IconName, _dropIconTexture);
            }
            else
            {
                pSkillInfo = pc.GetPassiveSkillInfo(skillIndex_effect);
                IconLoader.Instance.loadIcon(pSkillInfo.IconName, _dropIconTexture);
            }

            var dropTransform = _dropIconObj.transform;
            var tweenPosition = dropTransform.GetComponent<TweenPosition>();
            tweenPosition.delay = 1f;
            _dropIconObj.SetActive(true);
            // The finish handler hides the icon once the fall ends.
            EventDelegate.Add(dropTransform.GetComponent<TweenPosition>().onFinished, onDropFinished);
            dropTransform.GetComponent<TweenPosition>().PlayForward();
        }

        private void onDropFinished()
        {
            _dropIconObj.SetActive(false);
        }

        /// <summary>
        /// Sends the skill extract request for the selected hero and skill, shows the waiting
        /// indicator and destroys the hero model. The extract type comes from the outer proc.
        /// </summary>
        public void onRemoveEffect(int successState, int amount, bool setState)
        {
            int pcId = PlayerData.instance.passID;
            // Same split as SkillExpUp: indices below 3 are active skills, and the rest are
            // passive skills offset by 3.
            bool useActiveSkill = (PlayerData.instance.passSkillIndex < 3);
            int skillIndex = 0;
            if (useActiveSkill)
            {
                skillIndex = PlayerData.instance.passSkillIndex;
            }
            else
            {
                skillIndex = PlayerData.instance.passSkillIndex - 3;
            }
            int type = _procHeroInfo.extractType;
            //send message
            NetRequest.instance.requestExtractSkill(pcId, useActiveSkill, skillIndex, type);
            MainBaseBehaviour.procMgr.showWaiting(true);
            _procHeroInfo.modelHandlers[0].DestroyChaModel();
        }

        /// <summary>
        /// Left empty; it fills the second-stage callback slot that playRemoveEffect assigns.
        /// </summary>
        public void afterRemoveEffect(int successState, int amount, bool setState)
        {
        }

        /// <summary>
        /// Left empty; it fills the only callback slot that playRevolutionEffect assigns.
        /// </summary>
        public void onRevolutionEffect(int successState, int amount, bool setState)
        {
        }
    }
}
