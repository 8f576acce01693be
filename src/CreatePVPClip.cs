/*
 * Fills an NPC-creation clip with rival player characters for PVP, Arena or War battles.
 * registResource gathers the rival deck, point and level from the matching manager in PlayerData,
 * or builds four characters from fixed IDs when nothing was gathered. It then registers each
 * character, hands icon, force, job, level, stars and name to the damage UI, and trims the
 * inherited mover list to the character count. V_CreateNPC must run after registResource, because
 * it reads pcDataList and fills pvpCha, both of which are set up there.
 */
using UnityEngine;
using System.Collections.Generic;

public class CreatePVPClip : CreateNPCClip {
    private List<PC> pcDataList = new List<PC>();

    private CharaControl[] pvpCha;
    public CharaControl[] PVPCha {
        get { return pvpCha; }
    }

    /// <summary>
    /// Keeps this initial value when no rival record is found for the current mode.
    /// </summary>
    private int pvpPoint = 777;
    public int PVPPoint {
        get { return pvpPoint; }
    }

    private int level;
    public int Level {
        get { return level; }
    }

    private int rankID;
    public int RankID {
        get { return rankID; }
    }

    /// <summary>
    /// Rival's player ID from the selected manager, passed to ChaAttriChecker with each created
    /// character; it stays empty outside the three handled modes.
    /// </summary>
    private string otherPlayerPID = string.Empty;

    // パッカテスト時はpcDataListにゲームステージに登場するキャラデータを入れます。
    public override void registResource(GameEventResource _resource) {
        resource = _resource;
        if (!Main.Instance.IsClientTesting) {
            SetPVPGameData();
        }


        // Also reached when the mode is none of PVP, Arena or War, or when the deck was missing or
        // held only null entries.
        if (pcDataList.Count == 0) {
            pcDataList.Add(StartGame.BuildFakePCData(45000202, 0, 0));
            pcDataList.Add(StartGame.BuildFakePCData(24000201, 0, 0));
            pcDataList.Add(StartGame.BuildFakePCData(34000202, 0, 0));
            pcDataList.Add(StartGame.BuildFakePCData(35000202, 0, 0));
        }

        for (int i = 0; i < pcDataList.Count; ++i) {
            if (pcDataList[i] != null) {
                GameEventResource.RegistChaWithPCData(pcDataList[i]);
            }
        }

        // ここでDamageUIのEnemyDataを作っ
        DamageUIChaData[] enemyData = new DamageUIChaData[pcDataList.Count];
        // One entry per character, index-matched to pcDataList, so the damage UI follows the deck
        // order.
        for (int i = 0; i < enemyData.Length; ++i) {
            enemyData[i].iconName = pcDataList[i].faceIcon;
            enemyData[i].forceID = pcDataList[i].force;
            enemyData[i].jobID = pcDataList[i].chaData.classID;
            enemyData[i].level = pcDataList[i].level;
            enemyData[i].starNum = pcDataList[i].chaData.starNumber;
            enemyData[i].chaName = TableManager.GetCardString((uint)pcDataList[i].chaData.nameID);
        }
        UIFacade.InGameUI.SetDamageUIEnemyData(enemyData);

        // ここでmoverの数を減らします
        while (chaMoverList.Count > pcDataList.Count) {
            chaMoverList.RemoveAt(chaMoverList.Count - 1);
        }

        pvpCha = new CharaControl[pcDataList.Count];
    }

    /// <summary>
    /// Builds the rival at createIndex from its PC data with the gathered rankID and stores it in
    /// pvpCha; indices past the character count return null, since pvpCha has no slot for them.
    /// </summary>
    protected override CharaControl V_CreateNPC(string dataKey, int createIndex, CharacterLegion legion) {
        if (createIndex < pcDataList.Count) {
            pvpCha[createIndex] = resource.CreateNPCFromPCData(dataKey, pcDataList[createIndex], legion, rankID);
            pvpCha[createIndex].DataSourceType = ChaDataSourceType.FromOtherPlayer;
            ChaAttriChecker.Instance.AddNPCFromOtherPlayer(pvpCha[createIndex], otherPlayerPID);

            return pvpCha[createIndex];
        }
        return null;
    }

    /// <summary>
    /// Only the branch matching gDefines.GameExploreMode runs; a missing rival record still lets
    /// the deck be read but leaves point, level and rank at their earlier values. War takes
    /// adjustPoint rather than point.
    /// </summary>
    private void SetPVPGameData() {
        Dictionary<int, PC> deckData = null;

        if (gDefines.GameExploreMode == InGameExploreMode.PVP) {
            PVPManager pvpMgr = PlayerData.instance.pvpMgr;
            otherPlayerPID = pvpMgr.selectedPid;
            PVPData pvpData = pvpMgr.getPVPData(otherPlayerPID);
            deckData = pvpMgr.rivalDeck;
            if (pvpData == null) {
                Debug.LogWarning("pvpData == null in registResource() CreatePVPClip.cs");
            } else {
                pvpPoint = pvpData.point;
                level = pvpData.level;
                rankID = 0;
            }
        }
        else if (gDefines.GameExploreMode == InGameExploreMode.Arena) {
            ArenaManager arenaMgr = PlayerData.instance.arenaMgr;
            otherPlayerPID = arenaMgr.selectedPid;
            ArenaData arenaData = arenaMgr.getArenaData(arenaMgr.selectedPid);
            deckData = arenaMgr.rivalDeck;
            if (arenaData == null) {
                Debug.LogWarning("pvpData == null in registResource() CreatePVPClip.cs");
            } else {
                pvpPoint = arenaData.point;
                level = arenaData.level;
                rankID = 0;
            }        
        } else if (gDefines.GameExploreMode == InGameExploreMode.War) {
			WarManager warMgr = PlayerData.instance.warMgr;		
			otherPlayerPID = warMgr.selectedPid;		
			WarData warData = warMgr.getWarData(warMgr.selectedPid);		
			deckData = warMgr.rivalDeck;	
			if (warData != null) {	
				pvpPoint = warData.adjustPoint;	
				level = warData.level;	
				rankID = 0;	
			}

		}

        if (deckData != null) {
            // Rivals are appended in the dictionary's enumeration order, which decides the
            // createIndex each is built with; null entries are skipped with a warning.
            foreach (KeyValuePair<int, PC> item in deckData) {
                if (item.Value != null) {
                    pcDataList.Add(item.Value);
                } else {
                    Debug.LogWarning("PC = null in deckDate " + gDefines.GameExploreMode);
                }
            }
        }
    }
}
