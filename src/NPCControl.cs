/*
 * CharaControl subclass for NPCs, set up by legion. Enemies get a red select ring, finger
 * colliders on the enemy input layer and a yellow HP bar. All other legions get a cyan "N" bar and
 * disabled finger colliders, and each group goes under its own SceneChaMgr root. The wall collider
 * starts as a trigger. A coroutine makes it solid once the NPC's area is current, a battle is
 * running, the NPC is inside that area and no longer overlaps a wall. Relive and death add or
 * remove the NPC in SceneChaMgr, and active skills start at once with no gating.
 */
using UnityEngine;
using System.Collections;

public class NPCControl : CharaControl
{

    #region 1Inspector

    /// <summary>
    /// Compared with StateControl.curAreaIndex by the wall coroutine; it must be set before that
    /// coroutine runs for the match to succeed.
    /// </summary>
    private int areaIndex = 0;

    /// <summary>
    /// True while the wall collider overlaps something on the wall layer, kept up to date by
    /// OnTriggerEnter and OnTriggerExit.
    /// </summary>
    protected bool isInTheAreaWall;
    protected bool isInAreaViewRange = false;

    #endregion

    #region 2Get/Set

    public int AreaIndex { get { return areaIndex; } set { areaIndex = value; } }

    public NPCAI AiNPC { get { return aiMgr.AiNPC; } }

    public bool IsInTheAreaWall { get { return isInTheAreaWall; } }

    public bool IsInAreaViewRange { get { return isInAreaViewRange; } set { isInAreaViewRange = value; } }

    #endregion

    #region 3Base

    protected override void V_SetChara(ChasDefault links)
    {
        // Starts as a trigger so wall overlaps are reported through the trigger callbacks instead
        // of blocking the NPC; WaitToEnableColliderWithWall turns this off later.
        colliderWithWall.isTrigger = true;

        aiMgr.SwitchAI(AIType.NPCAI);
        if (legion == CharacterLegion.Enemy)
        {
            selectRing = Instantiate(links.redRingPrefab, links.redRingPrefab.transform.position, Quaternion.identity) as SelectRing;
            fingerCollider[0].layer = LayerDefines.InputEnemyLayer;
            fingerCollider[1].layer = LayerDefines.InputEnemyLayer;

            SetHPBar(Color.yellow, null);

            // Enemies go under ChaRoot[1] and all other legions under ChaRoot[2].
            trans.parent = SceneChaMgr.ChaRoot[1];
        }
        else
        {
            SetHPBar(Color.cyan, "N");
            fingerCollider[0].SetActive(false);
            fingerCollider[1].SetActive(false);

            trans.parent = SceneChaMgr.ChaRoot[2];
        }

        // Started after the parent and HP bar are set; it runs over many frames.
        StartCoroutine(WaitToEnableColliderWithWall());
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == LayerDefines.WallLayer)
            this.isInTheAreaWall = true;
    }
    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.layer == LayerDefines.WallLayer)
            this.isInTheAreaWall = false;
    }

    /// <summary>
    /// Each yield return 0 waits one frame. The steps run in order: the NPC's area becomes current,
    /// the in-game UI is checked, a battle starts, the NPC lies inside the current area, and wall
    /// overlap ends. Only then does the collider become solid, so an NPC placed inside a wall stays
    /// a trigger until it leaves.
    /// </summary>
    IEnumerator WaitToEnableColliderWithWall()
    {
        while (StateControl.curAreaIndex != areaIndex)
            yield return 0;

        // Checked once, after the area matches. If there is no in-game UI then, the coroutine ends
        // and the collider stays a trigger.
        if (UIFacade.InGameUI == null)
            yield break;

        while (!BattleClip.IsInBattle)
            yield return 0;

        while (!IsInCurrentArea())
            yield return 0;

        // Set before the wall wait, so IsInAreaViewRange can be true while the NPC still overlaps
        // a wall.
        isInAreaViewRange = true;
        while (isInTheAreaWall)
            yield return 0;

        colliderWithWall.isTrigger = false;
    }
    public override void PlayHitEffect()
    {
        // The hit effect appears at the model's bip01 bone. Without a model handler only a warning
        // is logged.
        if (modelHandler != null)
            CommonEffectMgr.Instance.Show(CommonEffectType.Hit, modelHandler.bip01.position, null);
        else
            Debug.LogWarning("modelHandler = null");
    }

    /// <summary>
    /// Enemies get back the finger colliders that input uses on them; other legions keep theirs
    /// off, matching V_SetChara. Either way the NPC is registered again under its current legion.
    /// </summary>
    public override void V_ActionRelive()
    {
        if (legion == CharacterLegion.Enemy)
        {
            fingerCollider[0].SetActive(true);
            fingerCollider[1].SetActive(true);

            SetHPBar(Color.yellow, null);
        }
        else
        {
            SetHPBar(Color.cyan, "N");
        }

        SceneChaMgr.AddNPC(legion, this);
    }

    public override void V_ActionDead()
    {  
        // Uses the current legion, which must match the one used in AddNPC for the removal to find
        // this NPC.
        SceneChaMgr.RemoveNPC(legion, this); 
    }

    #endregion

    #region 4 Active Skill

    /// <summary>
    /// NPCs skip the cooldown and use-effect checks PCs make: they play the sound, start the skill
    /// straight away and always report success.
    /// </summary>
    protected override bool V_ActionSkill(int index)
    {
        PlayActionSkillSound(index);
        StartActiveSkill(index);

        return true;
    }

    #endregion

}
