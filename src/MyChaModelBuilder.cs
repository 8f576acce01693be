/*
 * Builds a character model, and optionally a mount, from prefab parts assigned in the inspector.
 * SetChaModel is the entry point: it destroys any previous main model, then calls
 * BuildCharacterModel and, when a ride prefab is set, BuildRideModel. Each builder clones its
 * parts, collects the skinned mesh bone names, clones a base rig stripped of meshes and passes
 * everything to ChaModelGenerator together with the shared ChaModelHandler. BuildRideModel reuses
 * a handler that BuildCharacterModel created, so the character is built first when both are
 * needed. Subclasses can hook part cloning and error reporting through the virtual methods.
 */
using System;
using UnityEngine;


public class MyChaModelBuilder : MonoBehaviour 
{
    public GameObject baseCharacter;
    public GameObject baseRide;
    public GameObject body;
    public GameObject head;
    public GameObject leftWeapon;
    public GameObject rightWeapon;
    public GameObject back;
    public GameObject ride;
    public GameObject face;
    public GameObject face2;

	/// <summary>
	/// Animations of the built character and mount; rideAnim is null after a build without a ride.
	/// </summary>
	protected Animation chaAnim;
	protected Animation rideAnim;




    /// <summary>
    /// Shared result of the builders, holding the character, ride and main model objects and
    /// transforms.
    /// </summary>
    protected ChaModelHandler modelHandler;

    public ChaModelHandler ModelHandler
    {
        get { return this.modelHandler; }
    }



    /// <summary>
    /// 回傳成功或失敗.
    /// </summary>
    public bool SetChaModel()
    {
        // Only the main model object is destroyed and the handler is dropped, so each call
        // rebuilds from nothing.
        if (this.modelHandler != null && this.modelHandler.mainModelObj != null)
        {
            GameObject.Destroy(this.modelHandler.mainModelObj);
            this.modelHandler = null;
        }

        if (this.ride != null)
        {
            BuildCharacterModel();

            BuildRideModel();

            // With a ride, success depends on the ride model alone; the character part may be
            // missing, so chaAnim is set only when it exists.
            if (this.modelHandler == null || this.modelHandler.rideModelObj == null)
            {
                return false;
            }


            if (this.modelHandler.chaModelObj != null)
            {
                chaAnim = this.modelHandler.chaModelObj.animation;
            }

            this.rideAnim = this.modelHandler.rideModelObj.animation;

            // After combining, the ride object becomes the main model, so later positioning and
            // rotation apply to the mount.
            this.modelHandler.CombineCharacterAndRide();
			this.modelHandler.mainModelObj = this.modelHandler.rideModelObj;
			this.modelHandler.mainModelTrans = this.modelHandler.rideModelTrans;

        }
        else
        {
            this.BuildCharacterModel();

            if (this.modelHandler == null)
            {
                return false;
            }

            if (this.modelHandler.chaModelObj != null)
            {
                chaAnim = this.modelHandler.chaModelObj.animation;
            }

            this.modelHandler.mainModelObj = this.modelHandler.chaModelObj;
            this.modelHandler.mainModelTrans = this.modelHandler.chaModelTrans;
            this.rideAnim = null;
        }
        // Applied to whichever object became main, so a mounted character turns together with its
        // ride.
        this.modelHandler.mainModelTrans.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));

        return true;
    }


    /// <summary>
    /// Returns the generated model, or null when no body prefab is set or the body has no
    /// SkinnedMeshRenderer; all parts are cloned before the body is checked.
    /// </summary>
    public GameObject BuildCharacterModel()
    {
        GameObject model = null;
        GameObject instanceHead = SetInstanceModelObj(this.head);
        GameObject instanceLWeapon = SetInstanceModelObj(this.leftWeapon);
        GameObject instanceRWeapon = SetInstanceModelObj(this.rightWeapon);
        GameObject instanceBack = SetInstanceModelObj(this.back);
        GameObject instanceBody = SetInstanceModelObj(this.body);
        GameObject instanceFace = SetInstanceModelObj(this.face);
        GameObject instanceFace2 = SetInstanceModelObj(this.face2);
        if (instanceBody != null)
        {
            // 身體一定要有skinedMesh 才能建立模型
            SkinnedMeshRenderer bodySkinedMesh = instanceBody.GetComponentInChildren<SkinnedMeshRenderer>();
            if (bodySkinedMesh == null)
            {
                ErrorReport("建立角色失敗", "從身體模型中找不到skinedMesh");
                GameObject.Destroy(instanceBody);
                return model;
            }
            // Bone names are collected in the mesh's own bone order and passed to the generator
            // next to the mesh.
            string[] bodyBonesArray = new string[bodySkinedMesh.bones.Length];
            for (int m = 0; m < bodyBonesArray.Length; m++)
            {
                bodyBonesArray[m] = bodySkinedMesh.bones[m].name;
            }

            // The head is optional: with no head, or a head without a skinned mesh, both the mesh
            // and its bone names stay null.
            SkinnedMeshRenderer headSkinedMesh = null;
            string[] headBonesArray = null;
            if (instanceHead != null)
            {
                headSkinedMesh = instanceHead.GetComponentInChildren<SkinnedMeshRenderer>();
                if (headSkinedMesh != null)
                {
                    headBonesArray = new string[headSkinedMesh.bones.Length];
                    for (int m = 0; m < headBonesArray.Length; m++)
                    {
                        headBonesArray[m] = headSkinedMesh.bones[m].name;
                    }
                }
            }

            Transform lWeaponTransform = null;
            if (instanceLWeapon != null)
            {
                lWeaponTransform = instanceLWeapon.transform;
            }

            Transform rWeaponTransform = null;
            if (instanceRWeapon != null)
            {
                rWeaponTransform = instanceRWeapon.transform;
            }

            Transform backTransform = null;
            if (instanceBack != null)
            {
                backTransform = instanceBack.transform;
            }

            Transform faceTransform = null;
            if (instanceFace != null)
            {
                faceTransform = instanceFace.transform;
            }

            Transform face2Transform = null;
            if (instanceFace2 != null)
            {
                face2Transform = instanceFace2.transform;
            }
            

            // The base rig is picked from the body mesh name, and the handler is added to it
            // before generation because the generator receives that handler.
            GameObject charRoot = GetCharacterBase(bodySkinedMesh.name);
            modelHandler = charRoot.AddComponent<ChaModelHandler>();

            model = ChaModelGenerator.BuildCharacterModel(
                                             charRoot.transform,
                                             bodySkinedMesh, bodyBonesArray,
                                             headSkinedMesh, headBonesArray,
                                             lWeaponTransform, rWeaponTransform,
                                             backTransform, faceTransform, face2Transform, null, modelHandler);


            // Only the cloned body and head are destroyed here; the weapon, back and face clones
            // are not destroyed in this method.
            GameObject.Destroy(instanceBody);
            if (instanceHead != null)
            {
                GameObject.Destroy(instanceHead);
            }
        }

        return model;
    }


    /// <summary>
    /// Same pattern for the mount: returns null when no ride prefab is set or its clone has no
    /// SkinnedMeshRenderer.
    /// </summary>
    public GameObject BuildRideModel()
    {
        GameObject model = null;
        GameObject instanceRide = SetInstanceModelObj(this.ride);

        if (instanceRide != null)
        {
            SkinnedMeshRenderer rideSkinedMesh = instanceRide.GetComponentInChildren<SkinnedMeshRenderer>();
            if (rideSkinedMesh == null)
            {
                ErrorReport("建立座騎失敗", "從身體模型中找不到skinedMesh");
                GameObject.Destroy(instanceRide);
                return model;
            }
            string[] rideBonesArray = new string[rideSkinedMesh.bones.Length];
            for (int m = 0; m < rideBonesArray.Length; m++)
            {
                rideBonesArray[m] = rideSkinedMesh.bones[m].name;
            }

            GameObject charRoot = GetCharacterBase(rideSkinedMesh.name);

            // Reuses the handler from BuildCharacterModel when there is one, so character and ride
            // share it; otherwise a new handler goes onto the ride's base.
            if (this.modelHandler == null)
            {
                this.modelHandler = charRoot.AddComponent<ChaModelHandler>();
            }

            model = ChaModelGenerator.BuildRideModel(charRoot.transform,
                                          rideSkinedMesh, rideBonesArray, null, this.modelHandler);


            GameObject.Destroy(instanceRide);
        }
        return model;
    }


    /// <summary>
    /// 依每隻角色的bone name來填的
    /// </summary>
    protected virtual GameObject GetCharacterBase(string bodySkinedMeshName)
    {
        if (baseRide == null && baseCharacter == null)
        {
            return null;
        }

        GameObject model = null;
        // The text before the first underscore picks the rig: for example "ride_horse" gives
        // "ride" and clones baseRide, while "body_01" clones baseCharacter.
        string[] splitArray = bodySkinedMeshName.Split('_');
        if (splitArray[0].Contains("ride"))
        {
            model = GameObject.Instantiate(this.baseRide, Vector3.zero, Quaternion.identity) as GameObject;
        }
        else
        {
            model = GameObject.Instantiate(this.baseCharacter, Vector3.zero, Quaternion.identity) as GameObject;
        }

        // Every skinned mesh in the cloned base is destroyed, so the base keeps its hierarchy
        // without its own meshes; Unity's Destroy takes effect at the end of the frame.
        SkinnedMeshRenderer[] skinedMeshArray = model.GetComponentsInChildren<SkinnedMeshRenderer>();
        foreach (SkinnedMeshRenderer smr in skinedMeshArray)
        {
            GameObject.Destroy(smr.gameObject);
        }

        return model;
    }


    /// <summary>
    /// Clones a part prefab at the origin and returns null for an unset slot; the virtual hook
    /// receives the source prefab, not the clone.
    /// </summary>
    private GameObject SetInstanceModelObj(GameObject objFromAsset)
    {
        if (objFromAsset == null)
        {
            return null;
        }

        GameObject result = GameObject.Instantiate(
            objFromAsset, Vector3.zero, Quaternion.identity)
            as GameObject;
       
        if (result != null)
        {
            V_SetInstanceModelObj(objFromAsset);
        }
        return result;
    }

    /// <summary>
    /// Empty hook for subclasses, called after each successful part clone.
    /// </summary>
    protected virtual void V_SetInstanceModelObj(GameObject objFromAsset)
    { 
    }


    /// <summary>
    /// Logs the message only; the title is unused here but is passed on to overrides.
    /// </summary>
    public virtual void ErrorReport(string title, string message)
    {
        Debug.LogError(message);
    }
}
