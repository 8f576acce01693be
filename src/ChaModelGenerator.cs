/*
 * Assembles character models, optionally mounted on a ride, from a shared element database and
 * per-model table rows. Static state caches the element database, sorted by class and category
 * taken from underscore-separated bundle names. It also caches loaded character-base assets, their
 * fetchers, every element handed out, and animation names recorded per base. An instance comes
 * from CreateWithDataID, which resolves the row's part names into currentConfiguration; callers
 * then poll ConfigReady until bases and elements are loaded, and only then call Generate. Generate
 * instantiates the base, merges body and head meshes, attaches parts to named bones, and applies
 * colours, effects and an animation player. DisposeAllResource tears the shared caches down again.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChaModelGenerator
{
	/// <summary>
	/// Every element placed in any generator's configuration, kept without duplicates so
	/// DisposeAllResource can call Dispose on each exactly once.
	/// </summary>
	static List<ChaModelElement> loadedElementList = new List<ChaModelElement>();

	/// <summary>
	/// Fetcher for the element database bundle; ReadyToUse creates it lazily and sets it back to
	/// null once the database has been read out of it.
	/// </summary>
	static DALMEBEXAbFetcher databaseFetcher = null;

	/// <summary>
	/// Fetchers for character-base bundles keyed by base name; ConfigReady removes an entry as soon
	/// as its asset is stored in chaBaseAssetDic, so entries left here are still pending.
	/// </summary>
	static Dictionary<string, DALMEBEXAbFetcher> chaBaseFetcherDic = new Dictionary<string, DALMEBEXAbFetcher>();

	/// <summary>
	/// Base assets keyed by base name: bundle prefabs or instances cloned from Resources. Generate
	/// instantiates from these, so the key must exist before Generate can succeed, and it is shared
	/// by every generator using the same base.
	/// </summary>
	static Dictionary<string, Object> chaBaseAssetDic = new Dictionary<string, Object>();
	/// <summary>
	/// Clones made from Resources and marked DontDestroyOnLoad; they survive scene changes and are
	/// destroyed only by DisposeAllResource.
	/// </summary>
	private static List<GameObject> chaBaseGameObjList = new List<GameObject>();

	/// <summary>
	/// Element database, loaded once; a non-null value is what ReadyToUse and DisposeAllResource
	/// test.
	/// </summary>
	static ChaModelElementHolder database = null;

	/// <summary>
	/// Elements grouped by class name, the text before the first '_', then by category, the second
	/// '_' segment up to its first '-'. Example: bundle name 'Hero_Sword-01' lands under 'Hero'
	/// then 'Sword'.
	/// </summary>
	static Dictionary<string, Dictionary<string, List<ChaModelElement>>> sortedElements = null; 

	/// <summary>
	/// Animation names per base name, filled by PrepareConfig when recordUsedAnim is true and
	/// consumed and cleared by RemoveUnusedAnimFromChaBase.
	/// </summary>
	static Dictionary<string, List<string>> usedAnimDic = new Dictionary<string, List<string>> ();

	/// <summary>
	/// Read at build time by BuildCharacterModel, so changing it or the scale only affects models
	/// generated afterwards.
	/// </summary>
	static bool bEnableBigHead = false;
	static float bigHeadScaleValue = 2.0f;
	public static bool EnableBigHead
	{
		get{ return bEnableBigHead;}
		set{ bEnableBigHead = value;}
	}

	public static float BigHeadScaleValue
	{
		get{ return bigHeadScaleValue;}
		set{ bigHeadScaleValue = value;}
	}

	/// <summary>
	/// Returns at once if the database was never loaded, leaving every cache untouched. Otherwise
	/// it destroys the Resources clones, forgets cached base assets, unloads pending fetchers,
	/// disposes each handed-out element and drops recorded animation names. The database and
	/// sortedElements are kept, so ReadyToUse stays true afterwards.
	/// </summary>
	public static void DisposeAllResource()
	{		
		if(database == null)
			return;

		if(chaBaseGameObjList.Count > 0)
		{
			for (int i = 0; i < chaBaseGameObjList.Count; i++) 
			{				
				Object.Destroy(chaBaseGameObjList[i]);
			}
			chaBaseGameObjList.Clear ();
		}
		// Bundle-loaded base prefabs are only removed from the dictionary here, not destroyed.
		chaBaseAssetDic.Clear ();
		DisposeAbFetcher ();

		//Like things like weapon, chaBase will be disposed some how automatically, we just need to call unload on all loaded elements
		if(loadedElementList.Count > 0)
		{
			for (int i = 0; i < loadedElementList.Count; i++) 
			{
				loadedElementList[i].Dispose();
			}
			loadedElementList.Clear ();
		}
		usedAnimDic.Clear ();
	}

	/// <summary>
	/// Unloads with false every base fetcher ConfigReady has not yet finished with, then asks
	/// ChaModelElement to unload its own downloads.
	/// </summary>
	public static void DisposeAbFetcher()
	{
		if(chaBaseFetcherDic.Count > 0)
		{
			foreach(KeyValuePair<string, DALMEBEXAbFetcher> pair in chaBaseFetcherDic)
			{
				pair.Value.unload(false);  
			}
			chaBaseFetcherDic.Clear ();
		}
		ChaModelElement.UnloadAllWWW ();
	}

	/// <summary>
	/// Looks the row up in ModelTable by id; a missing row gives null instead of a generator, so
	/// callers must check the result.
	/// </summary>
	public static ChaModelGenerator CreateWithDataID(int dataID, bool recordUsedAnim=false)
	{
		ModelRow rowdata = TableManager.GetItem<ModelTable, ModelRow>((uint)dataID); 
		if(rowdata == null)
		{
			return null;
		}
		return CreateWithDataID(rowdata, recordUsedAnim);
	}

	/// <summary>
	/// PrepareConfig reads sortedElements, which stays null until ReadyToUse has returned true; the
	/// private constructor only logs a warning when it has not.
	/// </summary>
	public static ChaModelGenerator CreateWithDataID(ModelRow modelData, bool recordUsedAnim=false)
	{
		ChaModelGenerator chaModelGen = new ChaModelGenerator ();
		chaModelGen.modelData = modelData;
		chaModelGen.PrepareConfig (modelData, recordUsedAnim);
		return chaModelGen;
	}

	/// <summary>
	/// Base names are the text before the first '_' of the body and ride part names.
	/// curRideBaseName stays null when the row has no ride part, and that null selects the
	/// unmounted path in Generate and ConfigReady.
	/// </summary>
	string curChaBaseName;
	string curRideBaseName;

	/// <summary>
	/// Chosen element per slot. PrepareConfig fills it with Dictionary.Add, so each slot is set
	/// once per instance; the body entry must exist for GenerateCharacter.
	/// </summary>
	Dictionary<ConfigSettingKey, ChaModelElement> currentConfiguration = new Dictionary<ConfigSettingKey, ChaModelElement>();

	ChaModelGenerator()
	{
		if(!ReadyToUse)
		{
			Debug.LogWarning("ChaModelGenerator.ReadyToUse must be true before creating ChaModelGenerator instances.");
		}
	}

	~ChaModelGenerator()
	{
		modelData = null;
		currentConfiguration.Clear ();
	}

	ModelRow modelData = null;

	/// <summary>
	/// Call only after ConfigReady returns true, since this reads the base assets and element
	/// meshes it waits for. Without a ride the handler goes on the character root. With a ride, the
	/// ride is built first and carries the handler; the character is then built into the same
	/// handler, CombineCharacterAndRide joins them, and the ride becomes mainModelObj. Returns null
	/// when a base asset is missing.
	/// </summary>
	public GameObject Generate()
	{
		if (!chaBaseAssetDic.ContainsKey (curChaBaseName)) 
		{
			Debug.LogWarning("!chaBaseAssetDic.ContainsKey(curChaBaseName) " + curChaBaseName);
			return null;
		}

		ChaModelHandler modelHandler = null;
		GameObject modelHandlerObj = null;
		GameObject root = (GameObject)Object.Instantiate (chaBaseAssetDic [curChaBaseName]);
		// Renaming to the base name drops the '(Clone)' suffix that Instantiate adds.
		root.name = curChaBaseName;
		if (curRideBaseName != null) {
			if (!chaBaseAssetDic.ContainsKey (curRideBaseName)) {
				Debug.LogWarning ("!chaBaseAssetDic.ContainsKey(curRideBaseName) " + curRideBaseName);
				return null;
			}
			modelHandlerObj = (GameObject)Object.Instantiate (chaBaseAssetDic [curRideBaseName]);									
			modelHandlerObj.name = curRideBaseName;
			modelHandler = modelHandlerObj.AddComponent<ChaModelHandler> ();
			modelHandlerObj = GenerateRide (modelHandlerObj, modelHandler);
		} else {
			modelHandler = root.AddComponent<ChaModelHandler> ();
		}

		// When mounted, the handler passed here is the ride's, so character and ride fields end up
		// on one component.
		root = GenerateCharacter (root, modelHandler);

		if(curRideBaseName != null)
		{
			modelHandler.CombineCharacterAndRide();
			modelHandler.mainModelObj = modelHandlerObj;
			modelHandler.mainModelTrans = modelHandlerObj.transform;
		}
		else
		{
			modelHandler.mainModelObj = root;
			modelHandler.mainModelTrans = root.transform as Transform;
		}

		// The row's whole-model effect attaches under the main model transform, which is the ride
		// when mounted.
		if(modelData != null)
			LoadEquipEffect(modelData.totalLighteffect, modelHandler.mainModelTrans);
		
		if(modelHandler.mainModelObj == null)
			Debug.LogWarning("modelHandler.mainModelObj == null");

		return modelHandler.mainModelObj;
	}

	/// <summary>
	/// Collects parts for BuildCharacterModel from the configuration. Body is required: reading it
	/// throws KeyNotFoundException if the row's body part was not found. Head mesh and bone names
	/// travel together, and each optional attachment stays null when its slot is absent, which
	/// BuildCharacterModel treats as nothing to attach.
	/// </summary>
	GameObject GenerateCharacter(GameObject root, ChaModelHandler modelHandler)
	{
		ChaModelElement chaBody = currentConfiguration [ConfigSettingKey.body];
		SkinnedMeshRenderer bodyMesh = chaBody.GetSkinnedMeshRenderer ();

		SkinnedMeshRenderer headMesh = null; 
		string[] headBones = null;
		if (currentConfiguration.ContainsKey (ConfigSettingKey.head)) {
			ChaModelElement chaHead = currentConfiguration [ConfigSettingKey.head];
			headMesh = chaHead.GetSkinnedMeshRenderer ();
			headBones = chaHead.GetBoneNames ();
		} 

		Transform wepLTrans = null;
		if(currentConfiguration.ContainsKey(ConfigSettingKey.wepLeft))
		{
			ChaModelElement wepLeff = currentConfiguration [ConfigSettingKey.wepLeft];
			wepLTrans = wepLeff.GetTransform();
		}

		Transform wepRTrans = null;
		if(currentConfiguration.ContainsKey (ConfigSettingKey.wepRight)) 
		{
			ChaModelElement wepRight = currentConfiguration [ConfigSettingKey.wepRight];
			wepRTrans = wepRight.GetTransform();
		} 

		Transform capeTrans = null;
		if(currentConfiguration.ContainsKey(ConfigSettingKey.cape))
		{
			ChaModelElement capeEq = currentConfiguration [ConfigSettingKey.cape];
			capeTrans = capeEq.GetTransform();
		} 
	
		Transform faceTrans = null;		
		if(currentConfiguration.ContainsKey(ConfigSettingKey.face))
		{
			ChaModelElement facecEq = currentConfiguration [ConfigSettingKey.face];
			faceTrans = facecEq.GetTransform();
		}

		Transform face2Trans = null;
		if(currentConfiguration.ContainsKey(ConfigSettingKey.face2))
		{
			ChaModelElement facecEq2 = currentConfiguration [ConfigSettingKey.face2];
			face2Trans = facecEq2.GetTransform();
		}

		root = BuildCharacterModel (root.transform, bodyMesh, chaBody.GetBoneNames (),
			headMesh, headBones, wepLTrans,  wepRTrans, capeTrans, faceTrans, face2Trans, modelData, modelHandler);
		return root;
	}
	
	/// <summary>
	/// Reached only when curRideBaseName is set; PrepareConfig fills the ride slot from the same
	/// row field, so the key is present whenever the ride element was found.
	/// </summary>
	GameObject GenerateRide(GameObject root, ChaModelHandler modelHandler)
	{
		ConfigSettingKey key = ConfigSettingKey.ride;
		ChaModelElement chaBody = currentConfiguration [key];
		SkinnedMeshRenderer bodyMesh = null;
		bodyMesh = chaBody.GetSkinnedMeshRenderer();

		root = BuildRideModel(root.transform, bodyMesh, chaBody.GetBoneNames(), modelData, modelHandler);
		return root;
	}

	/// <summary>
	/// Turns an instantiated character base into a finished model. Body and optional head skinned
	/// meshes are merged into one mesh on the body renderer and bound to bones found by name in the
	/// base hierarchy. Weapons, cape and faces are reparented to hard-point bones, and handler
	/// fields, colours, effects and the animation player are set. Returns the base's GameObject.
	/// </summary>
	public static GameObject BuildCharacterModel(Transform characterBase, 
		SkinnedMeshRenderer bodySkinMesh, string[] bodyBoneNames,
		SkinnedMeshRenderer headSkinMesh, string[] headBoneNames,
		Transform leftWeapon, Transform rightWeapon,
		Transform cape, 
		Transform face, Transform face2,
	    ModelRow modelSettingData,
		ChaModelHandler modelHandler)
	{
		// Flattened base hierarchy, including characterBase itself; each bone name binds to the
		// first transform with that name in this order.
		Transform[] allChildNodes = characterBase.GetComponentsInChildren<Transform>();
		
		List<CombineInstance> combineInstance = new List<CombineInstance>();		
		List<Material> materialList = new List<Material>();
		List<Transform> transList = new List<Transform>();
		
		int i, j;
		// transList order becomes the renderer's bone array, so positions must line up with the
		// bone indices the combined mesh carries; a name with no match adds nothing.
		for (i = 0; i < bodyBoneNames.Length; i++)
		{
			for (j = 0; j < allChildNodes.Length; j++)
			{
				if (allChildNodes[j].name != bodyBoneNames[i])
					continue;
				
				transList.Add(allChildNodes[j]);
				break;
			}
		}
		
		// Materials are gathered in submesh order because CombineMeshes runs with mergeSubMeshes
		// false, keeping one submesh per source submesh: body materials first, then head.
		materialList.AddRange(bodySkinMesh.materials);
		for (i = 0; i < bodySkinMesh.sharedMesh.subMeshCount; i++)
		{
			CombineInstance item = new CombineInstance();
			
			item.mesh = bodySkinMesh.sharedMesh;
			item.subMeshIndex = i;
			// With useMatrices true (big-head mode) every instance needs a matrix, so body
			// submeshes get identity; with it false the matrices are ignored.
			if(bEnableBigHead)item.transform = Matrix4x4.identity;
			combineInstance.Add(item);
		}

		// The root bone is looked for directly under the base as 'Bip01', then 'Bip001', and is
		// the search root for every hard point below.
		Transform bip01 = characterBase.Find ("Bip01");
		if(bip01 == null)
		{
			bip01 = characterBase.Find ("Bip001");
		}

		// The head hard point is resolved before the head is combined because the big-head offset
		// uses its world height.
		modelHandler.head = FindBoneHP (bip01, "HP_equ_head");
		if (modelHandler.head == null)
			modelHandler.head = FindBoneHP (bip01, "Bip01 Head");

		if(headSkinMesh != null)
		{			
			for (i = 0; i < headBoneNames.Length; i++)
			{
				for (j = 0; j < allChildNodes.Length; j++)
				{
					if (allChildNodes[j].name != headBoneNames[i])
						continue;
					
					transList.Add(allChildNodes[j]);
					break;
				}
			}
			
			materialList.AddRange(headSkinMesh.materials);			
			for (i = 0; i < headSkinMesh.sharedMesh.subMeshCount; i++)
			{
				CombineInstance item = new CombineInstance();			
				item.mesh = headSkinMesh.sharedMesh;
				// Example: head at world y 1.5 with scale 2 gives translation (0, 0, -1.5) and
				// uniform scale 2; with scale 1 the offset is zero.
				if(bEnableBigHead) item.transform = Matrix4x4.TRS(Vector3.back * modelHandler.head.position.y * (bigHeadScaleValue-1), Quaternion.identity, Vector3.one *bigHeadScaleValue);
				item.subMeshIndex = i;
				combineInstance.Add(item);
			}
		}

		// A new mesh receives the merge so the source shared mesh is not written to; the result
		// holds body submeshes, then head submeshes.
		bodySkinMesh.sharedMesh = new Mesh();		
		bodySkinMesh.sharedMesh.CombineMeshes(combineInstance.ToArray(), false, bEnableBigHead);        
		bodySkinMesh.bones = transList.ToArray();
		bodySkinMesh.materials = materialList.ToArray();	

		// The head's geometry now lives in the merged mesh, so its separate object is destroyed.
		if(headSkinMesh != null)
			Object.Destroy(headSkinMesh.gameObject);        

		
		bodySkinMesh.rootBone = bip01;
		bodySkinMesh.transform.parent = characterBase;
		    
		// A scale of zero or below means unset and leaves the current scale; the same rule holds
		// for hand and back scales below.
		if (modelSettingData != null && modelSettingData.bodyPartsScale > 0.0f)
			characterBase.localScale = Vector3.one * modelSettingData.bodyPartsScale;
			        			    
		// Index 1 is the head's material only when the body mesh has a single material.
		modelHandler.bodyMaterial = bodySkinMesh.materials [0];
		if (bodySkinMesh.materials.Length > 1)
			modelHandler.headMaterial = bodySkinMesh.materials [1];
		
		modelHandler.bip01 = bip01;                
		
		modelHandler.effectOnBodyHP = FindBoneHP(bip01, "HP_eff_body");       
		modelHandler.rightHand = FindBoneHP(bip01, "Bip01 R Hand");
		modelHandler.leftHand = FindBoneHP(bip01, "Bip01 L Hand");   
		modelHandler.rightHandWep = FindBoneHP(bip01, "HP_R_Wep");
		modelHandler.leftHandWep = FindBoneHP(bip01, "HP_L_Wep");
		modelHandler.back = FindBoneHP(bip01, "HP_equ_back");
		
		// Weapons snap to their hand hard point at zero offset and rotation; a weapon stays where
		// it was when its hard point is missing.
		if(rightWeapon != null && modelHandler.rightHandWep != null)
		{
			rightWeapon.parent = modelHandler.rightHandWep;
			rightWeapon.localPosition = Vector3.zero;
			rightWeapon.localRotation = Quaternion.identity;			
			if (modelSettingData != null && modelSettingData.righthandPartsScale > 0.0f)
				rightWeapon.localScale = Vector3.one * modelSettingData.righthandPartsScale;
			
			// Reading .material gives the renderer its own material instance, so later colour
			// changes affect only this model.
			MeshRenderer wepRenderer = rightWeapon.GetComponent<MeshRenderer>();
			if(wepRenderer != null)
				modelHandler.rightWepMaterial = wepRenderer.material;
			else
				Debug.LogWarning("wepRightTrans.GetComponent<MeshRenderer>() == null");
		}
		
		if(leftWeapon != null && modelHandler.leftHandWep != null)
		{
			leftWeapon.parent = modelHandler.leftHandWep;
			leftWeapon.localPosition = Vector3.zero;            
			leftWeapon.localRotation = Quaternion.identity;
			if (modelSettingData != null && modelSettingData.lefthandPartsScale > 0.0f)
				leftWeapon.localScale = Vector3.one * modelSettingData.lefthandPartsScale;
							
			MeshRenderer wepRenderer = leftWeapon.GetComponent<MeshRenderer>();			
			if(wepRenderer != null)
				modelHandler.leftWepMaterial = wepRenderer.material;
			else
				Debug.LogWarning("wepRightTrans.GetComponent<MeshRenderer>() == null");
		}

		if(cape != null && modelHandler.back != null)
		{
			cape.parent = modelHandler.back;
			cape.localPosition = Vector3.zero;
			
			// A cape with children gets the fixed rotation (0, 180, 270); a childless cape keeps
			// identity.
			if(cape.childCount > 0)
				cape.localRotation = Quaternion.Euler(new Vector3(0.0f, 180.0f, 270.0f));
			else
				cape.localRotation = Quaternion.identity;
            
			if (modelSettingData != null && modelSettingData.backPartsScale > 0.0f)
				cape.localScale = Vector3.one * modelSettingData.backPartsScale;
			
			MeshRenderer capeMeshRenderer = cape.GetComponent<MeshRenderer>();
			// Falls back to a SkinnedMeshRenderer anywhere below the cape when the cape itself has
			// no MeshRenderer.
			if(capeMeshRenderer != null)
			{
				modelHandler.backMaterial = capeMeshRenderer.material;
			}
			else
			{
				var skinnedMeshRenderer = cape.GetComponentInChildren<SkinnedMeshRenderer>();	
				if(skinnedMeshRenderer != null)
					modelHandler.backMaterial = skinnedMeshRenderer.material;
			}
		}
		
		// Face parts attach only when a head hard point exists; with a head mesh in big-head mode
		// they take the head's scale so they stay in proportion.
		if(modelHandler.head != null)
		{
			if(face != null)
			{
				face.parent = modelHandler.head;
				face.localPosition = Vector3.zero;
				face.localRotation = Quaternion.identity;	
				if(headSkinMesh != null && bEnableBigHead)face.localScale = Vector3.one *bigHeadScaleValue;
				else face.localScale = Vector3.one;

				MeshRenderer faceMeshRenderer = face.GetComponent<MeshRenderer>();
				if(faceMeshRenderer != null)
				{
					modelHandler.faceMaterial = faceMeshRenderer.material;
				}
				else
				{
					var skinnedMeshRenderer = face.GetComponentInChildren<SkinnedMeshRenderer>();	
					if(skinnedMeshRenderer != null)
						modelHandler.faceMaterial = skinnedMeshRenderer.material;
				}
			}

			if(face2 != null)
			{
				face2.parent = modelHandler.head;
				face2.localPosition = Vector3.zero;
				face2.localRotation = Quaternion.identity;	
				if(headSkinMesh != null && bEnableBigHead)face2.localScale = Vector3.one * bigHeadScaleValue;
				else face2.localScale = Vector3.one;

				// face2's material, when found, replaces the one stored from face, so faceMaterial
				// holds the later part's material.
				MeshRenderer faceMeshRenderer = face2.GetComponent<MeshRenderer>();
				if(faceMeshRenderer != null)
				{
					modelHandler.faceMaterial = faceMeshRenderer.material;
				}
				else
				{
					var skinnedMeshRenderer = face2.GetComponentInChildren<SkinnedMeshRenderer>();	
					if(skinnedMeshRenderer != null)
						modelHandler.faceMaterial = skinnedMeshRenderer.material;
				}
			}
		}		
        
		modelHandler.chaModelObj = characterBase.gameObject;
		modelHandler.chaModelTrans = characterBase;

		// Colours are parsed from row strings and applied through the handler; each effect goes to
		// its hard point, and LoadEquipEffect skips a null hard point or empty name.
		if(modelSettingData != null)        
        {
			Color customColor;
			
			customColor = ChaModelHandler.GetColorFromString(modelSettingData.bodyColorRGB); 
			modelHandler.ChangeBodyColor(customColor);
			
			customColor = ChaModelHandler.GetColorFromString(modelSettingData.hairColorRGB); 
			modelHandler.ChangeHairColor(customColor);
			
			customColor = ChaModelHandler.GetColorFromString(modelSettingData.headColorRGB); 
			modelHandler.ChangeHelmetColor(customColor);
			
			customColor = ChaModelHandler.GetColorFromString(modelSettingData.righthandColorRGB); 
			modelHandler.ChangeRightWepColor(customColor);
			
			customColor = ChaModelHandler.GetColorFromString(modelSettingData.lefthandColorRGB); 
			modelHandler.ChangeLeftWepColor(customColor);
			
			customColor = ChaModelHandler.GetColorFromString(modelSettingData.backColorRGB); 
			modelHandler.ChangeBackColor(customColor);            

			LoadEquipEffect(modelSettingData.backLighteffect, modelHandler.back);
			LoadEquipEffect(modelSettingData.bodyLighteffect, modelHandler.effectOnBodyHP);
			LoadEquipEffect(modelSettingData.headLighteffect, modelHandler.head);
			LoadEquipEffect(modelSettingData.righthandLighteffect, modelHandler.rightHandWep);
			LoadEquipEffect(modelSettingData.lefthandLighteffect, modelHandler.leftHandWep);
        }
		        
		// Null without a row, in which case no clips are removed from this instance.
		ModelAnimPlayer animator = SetAnimationPlayer(modelHandler.chaModelObj, modelSettingData);
		if(animator != null)
		{
			animator.Initialize();
			if(cape != null)
				animator.CapeAni = cape.GetComponent<Animation>();
			// Strips from this instance every clip the row's animation lists do not name.
			RemoveUnusedCharacterAnim(animator, modelHandler.chaModelObj);
		}

		return modelHandler.chaModelObj; 
	}

	/// <summary>
	/// For each non-empty light effect name in the row, marks it for pre-play and registers it with
	/// the effect loader; does nothing without a row.
	/// </summary>
	void RegistEquiptEffect()
	{
		if(modelData == null)
			return;
		
		if(!string.IsNullOrEmpty(modelData.backLighteffect))
		{
			UFXObjectLoader.Instance.AddPrePlayUFX(modelData.backLighteffect);
			UFXObjectLoader.Instance.register(modelData.backLighteffect);
		}
		if(!string.IsNullOrEmpty(modelData.bodyLighteffect))
		{
			UFXObjectLoader.Instance.AddPrePlayUFX(modelData.bodyLighteffect);
			UFXObjectLoader.Instance.register(modelData.bodyLighteffect);
		}
		if(!string.IsNullOrEmpty(modelData.headLighteffect))
		{
			UFXObjectLoader.Instance.AddPrePlayUFX(modelData.headLighteffect);
			UFXObjectLoader.Instance.register(modelData.headLighteffect);
		}
		if(!string.IsNullOrEmpty(modelData.righthandLighteffect))
		{
			UFXObjectLoader.Instance.AddPrePlayUFX(modelData.righthandLighteffect);
			UFXObjectLoader.Instance.register(modelData.righthandLighteffect);
		}
		if(!string.IsNullOrEmpty(modelData.lefthandLighteffect))
		{
			UFXObjectLoader.Instance.AddPrePlayUFX(modelData.lefthandLighteffect);
			UFXObjectLoader.Instance.register(modelData.lefthandLighteffect);	
		}
	}

	/// <summary>
	/// Registers the light effects and door sound, then starts audio loading; does nothing when the
	/// generator has no row.
	/// </summary>
	public void RegistResourcesInUIMode()
	{
		if(modelData != null)
		{
			RegistEquiptEffect();

			GameAudioLoader.Instance.register(modelData.heroDoorSoundName);
			GameAudioLoader.Instance.startLoad();
		}
	}

	/// <summary>
	/// Registers explore-mode resources: light and attack effects, the critical-attack magic and
	/// attack sound. isRangerCha true skips the death and skill sounds.
	/// </summary>
	public void RegistResourcesInExploreMode(bool isRangerCha=false)
	{
		if(modelData != null)
		{
			RegistEquiptEffect();

			if(modelData.atkEffectName != string.Empty)
			{
				UFXObjectLoader.Instance.register(modelData.atkEffectName);
				UFXObjectLoader.Instance.AddPrePlayUFX(modelData.atkEffectName);
			}
			MagicPlayer.RegisterMagic(modelData.critAtkMagicID);

			// This method does not call startLoad; starting audio loading is left to the caller.
			GameAudioLoader.Instance.register(modelData.normalAtkSound);

			if(!isRangerCha)
			{
				GameAudioLoader.Instance.register(modelData.dieSound);
				
				//short skill sound and long skill sound
				if(modelData.shortSkillSoundNames != null)
				{
					// Comma-separated list; every piece, including empty pieces from doubled or
					// trailing commas, is registered as given.
					string[] names = modelData.shortSkillSoundNames.Split(new char[] {','});
					for(int i = 0; i < names.Length; i++)
						GameAudioLoader.Instance.register(names[i]);
				}
				
				if(modelData.longSkillSoundNames != null)
				{
					string[] names = modelData.longSkillSoundNames.Split(new char[] {','});
					for(int i = 0; i < names.Length; i++)
						GameAudioLoader.Instance.register(names[i]);
				}
			}
		}
	}

	/// <summary>
	/// Attaches a named effect under a transform through the effect loader, using the UFX bundle
	/// path. Does nothing for a null parent, an empty name, or when the resource manager's load
	/// state is LoadByState_Always.
	/// </summary>
	public static void LoadEquipEffect(string effectName, Transform parentTrans)
	{
		if(parentTrans == null || string.IsNullOrEmpty(effectName))
			return;
		
		if(UFXResManager.LoadByState != UFXResManager_LoadByState.LoadByState_Always)
		{
			UFXObjectLoader.Instance.LoadUFXObjThenParent(effectName, AssetbundlePath.UFXPath, parentTrans);
		}
	}

	/// <summary>
	/// Rebinds the ride's skinned mesh to bones of the instantiated ride base, matched by name as
	/// in BuildCharacterModel but without mesh merging. It then stores ride object, material and
	/// hard points on the handler, colours the ride, attaches the ride effect to four limb bones,
	/// and adds an animation player with ride names.
	/// </summary>
	public static GameObject BuildRideModel(Transform rideBase, 
		SkinnedMeshRenderer bodySkinMesh, string[] bodyBoneNames,
	    ModelRow modelSettingData,
		ChaModelHandler modelHandler)
	{
		Transform[] allChildNodes = rideBase.GetComponentsInChildren<Transform>();
		
		List<Transform> transList = new List<Transform>();
		
		int i, j;
		for (i = 0; i < bodyBoneNames.Length; i++)
		{
			for (j = 0; j < allChildNodes.Length; j++)
			{
				if (allChildNodes[j].name != bodyBoneNames[i])
					continue;
				
				transList.Add(allChildNodes[j]);
				break;
			}
		}       
		
		bodySkinMesh.bones = transList.ToArray();                        
		// Only 'Bip01' is tried here, and it is the search root for every hard point below.
		bodySkinMesh.rootBone = rideBase.Find ("Bip01");
		bodySkinMesh.transform.parent = rideBase;
		
				
		modelHandler.rideModelObj = rideBase.gameObject;
		modelHandler.rideModelTrans = rideBase;
		modelHandler.rideMaterial = bodySkinMesh.material;
		modelHandler.rideHP = FindBoneHP(bodySkinMesh.rootBone, "HP_Ride");                
        
		// Four limb bones in fixed order: right hand, left hand, right foot, left foot.
		modelHandler.rideFeet = new Transform[4];
		modelHandler.rideFeet[0] = FindBoneHP(bodySkinMesh.rootBone, "Bip01 R Hand");
		modelHandler.rideFeet[1] = FindBoneHP(bodySkinMesh.rootBone, "Bip01 L Hand");
		modelHandler.rideFeet[2] = FindBoneHP(bodySkinMesh.rootBone, "Bip01 R Foot");
		modelHandler.rideFeet[3] = FindBoneHP(bodySkinMesh.rootBone, "Bip01 L Foot");
		if(modelSettingData != null)        
		{
			Color customColor;			
			customColor = ChaModelHandler.GetColorFromString(modelSettingData.rideColorRGB); 
			modelHandler.ChangeRideColor(customColor);
			
			// Only null is checked here; an empty name still reaches LoadEquipEffect, which
			// ignores it.
			if (modelSettingData.rideLighteffect != null)
			{
				LoadEquipEffect(modelSettingData.rideLighteffect, modelHandler.rideFeet[0]);
				LoadEquipEffect(modelSettingData.rideLighteffect, modelHandler.rideFeet[1]);
				LoadEquipEffect(modelSettingData.rideLighteffect, modelHandler.rideFeet[2]);
				LoadEquipEffect(modelSettingData.rideLighteffect, modelHandler.rideFeet[3]);
			}
		}        
        
        // Unlike the character path, no unused clips are removed from the ride.
        ModelAnimPlayer animator = SetAnimationPlayer(modelHandler.rideModelObj, modelSettingData);
        if(animator != null)
        {
            animator.SetAnimNameForRide();
            animator.Initialize();
        }
        
        return modelHandler.rideModelObj;
	}

	/// <summary>
	/// Adds a ModelAnimPlayer to root and copies the row's animation names. Multi-valued ones are
	/// comma-separated and split, and the three critical attacks fill a fixed three-slot array.
	/// Returns null, adding nothing, when there is no row; appearance, normalAtk and skillAtk must
	/// be non-null for Split.
	/// </summary>
	public static ModelAnimPlayer SetAnimationPlayer(GameObject root, ModelRow modelSettingData)
	{
		if(modelSettingData == null)
			return null;
		
		ModelAnimPlayer animator = root.AddComponent<ModelAnimPlayer>();
		animator.idle = modelSettingData.idle;
		animator.atkIdle = modelSettingData.battleIdle;
		animator.move = modelSettingData.move;
		animator.dead = modelSettingData.die;
		animator.victory = modelSettingData.victory;
		
		animator.appearance = modelSettingData.appearance.Split(new char[] {','});
		animator.atk = modelSettingData.normalAtk.Split(new char[] {','});
		animator.skillAtk = modelSettingData.skillAtk.Split(new char[] {','});
		
		animator.critAtk = new string[3];
		animator.critAtk[0] = modelSettingData.critAtk1;
		animator.critAtk[1] = modelSettingData.critAtk2;
		animator.critAtk[2] = modelSettingData.critAtk3;
		
		return animator;
	}

	/// <summary>
	/// For each cached base with recorded names, removes from its stored Animation every clip not
	/// in its list, so instances made afterwards carry only those clips. Bases without a record are
	/// left alone, and the record is cleared, so a repeat call without new recording does nothing.
	/// </summary>
	public static void RemoveUnusedAnimFromChaBase()
	{
		foreach(KeyValuePair<string, Object> pair in chaBaseAssetDic)
		{
			if(usedAnimDic.ContainsKey(pair.Key))
			{
				GameObject obj = pair.Value as GameObject;
				Animation ani = obj.GetComponent<Animation>();
										
				// Names are collected first and removed afterwards so the Animation is not changed
				// while it is being enumerated.
				List<string>removeList = new List<string>();
				foreach (AnimationState state in ani)
				{
					if(!usedAnimDic[pair.Key].Contains(state.name))
						removeList.Add(state.name);
				}
				
				for(int i = 0; i < removeList.Count; i++)
				{
					ani.RemoveClip(removeList[i]);
				}
			}
		}
		usedAnimDic.Clear ();
	}

	/// <summary>
	/// Builds the list of names the player can play, then removes every other clip from the
	/// player's Animation, or from the base object's Animation when the player exposes none. Works
	/// on one generated instance, whereas RemoveUnusedAnimFromChaBase works on the cached base.
	/// </summary>
	static void RemoveUnusedCharacterAnim(ModelAnimPlayer animPlayer, GameObject chaBaseObj)
	{
		List<string> usedAnimNameLst = new List<string> ();

		usedAnimNameLst.Add (animPlayer.idle);
		usedAnimNameLst.Add (animPlayer.atkIdle);
		usedAnimNameLst.Add (animPlayer.move);
		usedAnimNameLst.Add (animPlayer.dead);
		usedAnimNameLst.Add (animPlayer.victory);

		int i = 0;
		for(i=0; i<animPlayer.appearance.Length; i++)
			usedAnimNameLst.Add(animPlayer.appearance[i]);
		
		for(i=0; i<animPlayer.atk.Length; i++)
			usedAnimNameLst.Add(animPlayer.atk[i]);
		
		for(i=0; i<animPlayer.skillAtk.Length; i++)
			usedAnimNameLst.Add(animPlayer.skillAtk[i]);
		
		for(i=0; i<animPlayer.critAtk.Length; i++)
			usedAnimNameLst.Add(animPlayer.critAtk[i]);
		
		
		List<string>removeList = new List<string>();
		
		Animation ani = animPlayer.Ani;
		if(ani == null)
		{
			ani = chaBaseObj.GetComponent<Animation>();
		}
		
		foreach (AnimationState state in ani)
		{
			if(!usedAnimNameLst.Contains(state.name))
				removeList.Add(state.name);
		}
		
		for(i = 0; i < removeList.Count; i++)
		{
			ani.RemoveClip(removeList[i]);
		}				
	}

	/// <summary>
	/// Resolves each non-empty part name in the row into an element stored under its slot; a name
	/// not found is logged and its slot stays empty. With recordUsedAnim it also appends the row's
	/// animation names, without repeats, to the list for this body's base name, for
	/// RemoveUnusedAnimFromChaBase.
	/// </summary>
	public void PrepareConfig(ModelRow modelData, bool recordUsedAnim)
	{
		if(modelData == null)
		{
			Debug.LogError("modelData == null in PrepareConfig()");
			return;
		}

		// bodyParts must be non-null here; e.g. 'Hero_Body-02' yields base name 'Hero'.
		curChaBaseName = modelData.bodyParts.Split(new char[]{'_'})[0];
		if(!string.IsNullOrEmpty(modelData.rideParts))
		{
			curRideBaseName = modelData.rideParts.Split(new char[]{'_'})[0];
		}

		if(!string.IsNullOrEmpty(modelData.bodyParts))
			AddElementToConfig(modelData.bodyParts, ConfigSettingKey.body);
		
		if(!string.IsNullOrEmpty(modelData.headParts))
			AddElementToConfig(modelData.headParts, ConfigSettingKey.head);
		
		if(!string.IsNullOrEmpty(modelData.righthandParts))
			AddElementToConfig(modelData.righthandParts, ConfigSettingKey.wepRight);
		
		if(!string.IsNullOrEmpty(modelData.lefthandParts))
			AddElementToConfig(modelData.lefthandParts, ConfigSettingKey.wepLeft);
		
		if(!string.IsNullOrEmpty(modelData.backParts))
			AddElementToConfig(modelData.backParts, ConfigSettingKey.cape);
		
		if(!string.IsNullOrEmpty(modelData.rideParts))
			AddElementToConfig(modelData.rideParts, ConfigSettingKey.ride);
		
		if(!string.IsNullOrEmpty(modelData.faceParts))
			AddElementToConfig(modelData.faceParts, ConfigSettingKey.face);
		
		if(!string.IsNullOrEmpty(modelData.face2Parts))
			AddElementToConfig(modelData.face2Parts, ConfigSettingKey.face2);

		if(recordUsedAnim)
		{
			if(!usedAnimDic.ContainsKey(curChaBaseName))
				usedAnimDic.Add(curChaBaseName, new List<string>());

			if(!usedAnimDic[curChaBaseName].Contains(modelData.idle))
				usedAnimDic[curChaBaseName].Add(modelData.idle);
			
			if(!usedAnimDic[curChaBaseName].Contains(modelData.battleIdle))
				usedAnimDic[curChaBaseName].Add(modelData.battleIdle);
			
			if(!usedAnimDic[curChaBaseName].Contains(modelData.move))
				usedAnimDic[curChaBaseName].Add(modelData.move);
			
			if(!usedAnimDic[curChaBaseName].Contains(modelData.die))
				usedAnimDic[curChaBaseName].Add(modelData.die);
			
			if(!usedAnimDic[curChaBaseName].Contains(modelData.victory))
				usedAnimDic[curChaBaseName].Add(modelData.victory);
			
			if(!usedAnimDic[curChaBaseName].Contains(modelData.critAtk1))
				usedAnimDic[curChaBaseName].Add(modelData.critAtk1);
			
			if(!usedAnimDic[curChaBaseName].Contains(modelData.critAtk2))
				usedAnimDic[curChaBaseName].Add(modelData.critAtk2);
			
			if(!usedAnimDic[curChaBaseName].Contains(modelData.critAtk3))
				usedAnimDic[curChaBaseName].Add(modelData.critAtk3);
			
			int i = 0;
			string[] appearances = modelData.appearance.Split(new char[] {','});
			for(i=0; i<appearances.Length; i++)
			{
				if(!usedAnimDic[curChaBaseName].Contains(appearances[i]))
					usedAnimDic[curChaBaseName].Add(appearances[i]);
			}
			
			string[] atkAnims = modelData.normalAtk.Split(new char[] {','});
			for(i=0; i<atkAnims.Length; i++)
			{
				if(!usedAnimDic[curChaBaseName].Contains(atkAnims[i]))
					usedAnimDic[curChaBaseName].Add(atkAnims[i]);
			}			
			
			string[] skillAtkAnims = modelData.skillAtk.Split(new char[] {','});
			for (int j = 0; j < skillAtkAnims.Length; j++) {
				if (!usedAnimDic [curChaBaseName].Contains (skillAtkAnims [j])) {
					usedAnimDic [curChaBaseName].Add (skillAtkAnims [j]);
				}
			}
		}
	}

	
	/// <summary>
	/// Finds the element named exactly elementName in the bucket for its class and category. Empty
	/// or '0' means no part. The name must contain '_', or index 1 is out of range. Elements are
	/// shared objects, so IsImportant reflects the slot from the latest configuration that used the
	/// element.
	/// </summary>
	private void AddElementToConfig(string elementName, ConfigSettingKey settingKey)
	{
		if(elementName.Length <= 0 || elementName == "0")
			return;

		string[] elementNameStrs = elementName.Split(new char[]{'_'});
		string className = elementNameStrs[0];
		string categoryName = elementNameStrs[1].Split (new char[]{'-'})[0];
		ChaModelElement element = null;
		if (sortedElements.ContainsKey(className)) 
		{
			if (sortedElements[className].ContainsKey(categoryName))
			{
				for (int i = 0; i < sortedElements[className][categoryName].Count; i++) {
					if (sortedElements[className][categoryName][i].name == elementName)
					{
						element = sortedElements[className][categoryName][i];
						break;
					}
				}
			}
			else
			{
				Debug.LogWarning("categoryName " + categoryName + " not exist!");
			}
		}
		else
		{
			Debug.LogWarning("className " + className + " not exist!");
		}
		
		if(element == null)
		{
			Debug.LogError("Element not found: " + elementName);		
		}
		else 
		{
			if (settingKey == ConfigSettingKey.body)
				element.IsImportant = true;
			else 
				element.IsImportant = false;

			currentConfiguration.Add(settingKey, element);
			// The shared list keeps one entry per element so DisposeAllResource disposes each
			// once.
			if (!loadedElementList.Contains(element))
				loadedElementList.Add(element);
		}
	}
	
    /// <summary>
    /// Poll until true. The first call starts the database fetch, and false is returned while the
    /// fetcher is not ready. Once ready, the database asset is loaded and each element is bucketed
    /// into sortedElements by the class and category from its bundle name. The fetcher is then
    /// unloaded with false and dropped. From then on the non-null database short-circuits every
    /// call.
    /// </summary>
    public static bool ReadyToUse
    {
        get 
        {                
			if(database != null)
				return true;

			// Check if database is present, if not try to fetch it
			if (databaseFetcher == null)
				databaseFetcher = new DALMEBEXAbFetcher(AssetbundlePath.AvatarPath + "CharacterElementDatabase", false);
			
			if (!databaseFetcher.IsReady)
				return false;

			if(sortedElements != null)
				return true;

			string[] elementNameStrs;
			string className;
			string categoryName;
			database = (ChaModelElementHolder)(databaseFetcher.assetBundle.Load("CharacterElementDatabase"));			
			sortedElements = new Dictionary<string, Dictionary<string, List<ChaModelElement>>>();
			for (int i = 0; i < database.content.Count; i++) 
			{
				elementNameStrs = database.content[i].bundleName.Split(new char[]{'_'});
				className = elementNameStrs[0];
				categoryName = elementNameStrs[1].Split (new char[]{'-'})[0];
				if (!sortedElements.ContainsKey(className))
				{
					sortedElements.Add(className, new Dictionary<string, List<ChaModelElement>>());
				}
				if (!sortedElements[className].ContainsKey(categoryName))
				{
					sortedElements[className].Add(categoryName, new List<ChaModelElement>());
				}
				sortedElements[className][categoryName].Add(database.content[i]);
			}

			databaseFetcher.unload(false);
			databaseFetcher = null;

            return true; 
        }
    }

    /// <summary>
    /// Poll until true before Generate; each call advances loading. The character base comes from
    /// Resources 'Avatar/ChaBase/&lt;name&gt;' if present, cloned and kept across scenes, otherwise
    /// from its bundle once the fetcher is ready without error; the ride base comes only from a
    /// bundle. True only when both bases are cached and every configured element reports IsLoaded.
    /// </summary>
    public bool ConfigReady
    {
        get 
        {
			if(!chaBaseAssetDic.ContainsKey(curChaBaseName))
			{
				Object chaBase = null;
				Object chaBasePre = Resources.Load("Avatar/ChaBase/" + curChaBaseName);
				if(chaBasePre!= null)
				{
					chaBase = GameObject.Instantiate(chaBasePre) as Object;                    
					chaBase.name = curChaBaseName;                    					
					GameObject chaBaseObj = chaBase as GameObject;
					GameObject.DontDestroyOnLoad(chaBaseObj);
					if(!chaBaseGameObjList.Contains(chaBaseObj))
						chaBaseGameObjList.Add(chaBaseObj);
					chaBaseAssetDic.Add(curChaBaseName, chaBase);                    

				}
				else
				{                    
					if(!GetChaBaseFetcher(curChaBaseName).IsReady)
					{
						return false;
					}
					if(!string.IsNullOrEmpty(GetChaBaseFetcher(curChaBaseName).error))
					{
						return false;
					}
					
					// Inside each base bundle the asset is always named 'characterbase'.
					chaBase = GetChaBaseFetcher(curChaBaseName).assetBundle.Load("characterbase", typeof(GameObject));
					chaBaseAssetDic.Add(curChaBaseName, chaBase);

					// The fetcher is removed once its asset is cached, so at most one fetcher
					// exists per base at a time.
					GetChaBaseFetcher(curChaBaseName).unload(false);
					chaBaseFetcherDic.Remove (curChaBaseName);
				}
			}

			if(curRideBaseName != null && !chaBaseAssetDic.ContainsKey(curRideBaseName))
			{
				if(!GetChaBaseFetcher(curRideBaseName).IsReady)
				{
					return false;
				}
				if(!string.IsNullOrEmpty(GetChaBaseFetcher(curRideBaseName).error))
				{
					return false;
				}				
				Object rideBase = GetChaBaseFetcher(curRideBaseName).assetBundle.Load("characterbase",  typeof(GameObject));
				chaBaseAssetDic.Add(curRideBaseName, rideBase);

				GetChaBaseFetcher(curRideBaseName).unload(false);			
				chaBaseFetcherDic.Remove(curRideBaseName);
			}

			bool elementsReady = true;
			foreach(ChaModelElement element in currentConfiguration.Values)
			{
				if(!element.IsLoaded)
					elementsReady = false;
			}

            return elementsReady; 
        }
	}

	/// <summary>
	/// Creates the fetcher for AvatarPath + name + '_characterbase' on first request and returns
	/// the cached one afterwards; e.g. name 'Hero' gives AvatarPath + 'Hero_characterbase'.
	/// </summary>
	DALMEBEXAbFetcher GetChaBaseFetcher(string curCha)
	{
		if(!chaBaseFetcherDic.ContainsKey(curCha))
		{
			string path = AssetbundlePath.AvatarPath + curCha + "_characterbase";
			chaBaseFetcherDic.Add(curCha, new DALMEBEXAbFetcher(path, false));
		}
		return chaBaseFetcherDic[curCha];
	}

	/// <summary>
	/// Depth-first search below parent, which is not itself tested, for the first transform named
	/// hpName. Children are checked in index order, and each child's subtree is searched before its
	/// next sibling. Returns null when nothing matches; parent must be non-null.
	/// </summary>
	public static Transform FindBoneHP(Transform parent, string hpName)
	{
		Transform result = null;
		Transform curChild = null;
		for (int i = 0; i < parent.childCount; ++i) 
		{
			curChild = parent.GetChild(i);
			if (curChild.name == hpName)
			{
				result = curChild;
				return result;
			}
			else if (curChild.childCount > 0) // if fail to find the searching node, go deeper and keep searching
			{
				result = FindBoneHP(curChild, hpName);
				if (result != null)
					return result;
			}
		}
		return result;
	}

}
