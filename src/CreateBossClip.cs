/*
 * Creates the stage boss from the boss table. registResource picks the boss row: ID 1 in client
 * testing or when there is no current boss info, otherwise the current boss ID. It also rewrites
 * the "Boss" placeholder in the first mover's name to the boss card ID before the base class
 * registers names. When creation runs, V_CreateNPC builds the character, sets its max HP from the
 * table and its current HP from any lower remaining HP, links HP updates to the boss bar and sends
 * display data to the damage UI.
 */
using UnityEngine;

public class CreateBossClip : CreateNPCClip {

    private CharaControl bossCha;
    private float oriHp;
    private BossRow bossData;
    private Boss bossInfo;

    public CreateBossClip() {
    }
    public CharaControl BossCha {
        get {
            return bossCha;
        }
    }

    public float OriHP {
        get {
            return oriHp;
        }
    }

    public BossRow BossData {
        get {
            return bossData;
        }
    }

    public override void registResource(GameEventResource _resource) {
        // RegistBoss must run before base.registResource, which registers the mover names it
        // rewrites.
        if (Main.Instance.IsClientTesting) {
            RegistBoss((uint)1);
        }
        else {
            BossManager bossMgr = PlayerData.instance.bossMgr;
            bossInfo = bossMgr.getCurBossData();

            if (bossInfo == null) {
                Debug.LogWarning("bossInfo == null");
                RegistBoss((uint)1);
            }
            else {
                RegistBoss((uint)bossInfo.bossID);
            }
        }
        base.registResource(_resource);
    }

    protected override CharaControl V_CreateNPC(string dataKey, int createIndex, CharacterLegion legion) {
        if (bossData == null) {
            Debug.LogWarning("bossData = null in V_CreateNPC()");
            return null;
        }

        bossCha = resource.CreateNPCFromTable(dataKey, legion);
        if (bossCha != null) {
            // The boss is kept in the scene after death.
            bossCha.EnableDeleteAfterDead = false;

            // Example: table HP 10000 and remaining 4000 start the boss at 4000 of 10000, so the
            // bar shows 0.4; a remaining value at or above table HP keeps full HP.
            oriHp = bossData.hp;
            if (bossInfo != null && bossInfo.remainHp < oriHp) {
                oriHp = bossInfo.remainHp;
            }
            bossCha.DataSourceType = ChaDataSourceType.FromBossTable;

            bossCha.CurAttri.MaxHp = bossData.hp;
            bossCha.CurAttri.Hp = oriHp;
            bossCha.updateHPValueEvent += UIFacade.InGameUI.UpdateBossHP;
            UIFacade.InGameUI.UpdateBossHP(bossCha.CurAttri.Hp / bossCha.CurAttri.MaxHp);
            DamageUIChaData[] enemy = new DamageUIChaData[1];
            DamageUIChaData itemEnemy;
            itemEnemy.iconName = bossCha.RangerSys.NormalSetting.HeadIconName;
            itemEnemy.jobID = (int)bossCha.STAAttri.Job;
            itemEnemy.level = bossCha.CurAttri.Level;
            // -1 is stored as the boss entry's star count in the damage UI data.
            itemEnemy.starNum = -1;
            itemEnemy.forceID = bossCha.STAAttri.ForceID;
            itemEnemy.chaName = TableManager.GetString((uint)bossData.nameID);
            enemy[0] = itemEnemy;
            UIFacade.InGameUI.SetDamageUIEnemyData(enemy);
        }
        else {
            Debug.LogWarning("bossCha == null");
        }
        // This runs even when creation failed, passing a null character.
        ChaAttriChecker.Instance.AddBoss(bossCha, bossData.id);
        return bossCha;
    }

    private void RegistBoss(uint bossDataID) {
        bossData = TableManager.GetItem<BossTable, BossRow>(bossDataID);
        if (bossData != null) {
            // Only the first mover's name is rewritten; with no movers, nothing is renamed.
            if (chaMoverList.Count > 0) {
                BadGuyRow badGuyData = TableManager.GetItem<BadGuyTable, BadGuyRow>((uint)bossData.cardID);
                if (badGuyData == null) {
                    // When the card ID has no BadGuy row, a fixed fallback key replaces the
                    // placeholder instead.
                    chaMoverList[0].name = chaMoverList[0].name.Replace("Boss", "999028");
                    Debug.LogWarning("npcData == null " + bossData.cardID);
                }
                else {
                    chaMoverList[0].name = chaMoverList[0].name.Replace("Boss", bossData.cardID.ToString());
                }
            }
        }
        else {
            Debug.LogWarning("bossData = null in RegistBoss() " + bossDataID);
        }

    }

}
