/*
 * Builds a game character at start. After the design tables and effect resources are ready, it
 * assembles the model through the base class. It then looks up dataID in the good-guy table for
 * the Player legion, or in the bad-guy table otherwise. From the matching model row it sets up
 * animation and creates the character controller. Finally it parents that controller under this
 * object. Any failed step is logged and leaves ChaControl null.
 */
using UnityEngine;
using System.Collections;

public class MyGameChaBuilder : MyChaModelBuilder 
{
    public int dataID;

    private CharaControl chaControl;


    public CharaControl ChaControl
    {
        get { return this.chaControl; }
    }


    /// <summary>
    /// Defaults to Enemy; every value other than Player goes through the bad-guy table and
    /// BuildNPCGuy.
    /// </summary>
    public CharacterLegion legion = CharacterLegion.Enemy;

    IEnumerator Start()
    {
        while (!TableManager.isLoadDesignAllFinish())
        { yield return 0; }

        while (!MagicResMgr.Instance.ReadyToUseUFX)
        { yield return 0; }

        // A failed model build ends the coroutine, so ChaControl stays null.
        if (!SetChaModel())
        {
            Debug.LogWarning("SetChaModel failed " + dataID);
            yield break;
        }

        if (legion == CharacterLegion.Player)
        {


            GoodGuyRow chaData = TableManager.GetItem<GoodGuyTable, GoodGuyRow>((uint)dataID);
            if (chaData != null)
            {
                ModelRow modelData = TableManager.GetItem<ModelTable, ModelRow>((uint)chaData.modelID);
                if (modelData != null)
                {
                    ChaModelGenerator.SetAnimationPlayer(this.modelHandler.mainModelObj, modelData);

                    chaControl = CharacterBuilder.BuildGoodGuy(chaData, modelHandler.mainModelObj);
                }
                else
                {
                    Debug.LogWarning("modelData == null " + chaData.modelID);
                }
            }
            else
            {
                Debug.LogWarning("GoodGuyRow == null " + dataID);
            }
        }
        else
        {
            BadGuyRow chaData = TableManager.GetItem<BadGuyTable, BadGuyRow>((uint)dataID);
            if (chaData != null)
            {
                ModelRow modelData = TableManager.GetItem<ModelTable, ModelRow>((uint)chaData.modelID);
                if (modelData != null)
                {
                    ChaModelGenerator.SetAnimationPlayer(this.modelHandler.mainModelObj, modelData);

                    chaControl = CharacterBuilder.BuildNPCGuy(chaData, modelHandler.mainModelObj, legion, 0);
                }
                else
                {
                    Debug.LogWarning("modelData == null " + chaData.modelID);
                }
            }
            else
            {
                Debug.LogWarning("BadGuyRow == null " + dataID);
            }
        }

        if (chaControl != null)
        {

            chaControl.MyTrans.parent = this.transform;
            // Placed at this object's origin and raised 0.05 units, the same height PCPosOffset
            // uses for players.
            chaControl.MyTrans.localPosition = Vector3.zero + Vector3.up * 0.05f;
            chaControl.MyTrans.localRotation = Quaternion.identity;
        }
    }
}
