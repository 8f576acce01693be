/*
 * Keeps references to a character model's parts, attachment points and materials, and applies
 * changes to them: mounting the body on a ride, refreshing shaders, tinting colors and toggling
 * particle emission. Effects must be gathered from the main model before emission can be toggled.
 * Color helpers return whether the target material was assigned.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ChaModelHandler : MonoBehaviour
{
	public GameObject mainModelObj;
	public Transform mainModelTrans;

	//Body
	public GameObject chaModelObj;
	public Transform chaModelTrans;

	public GameObject rideModelObj;
	public Transform rideModelTrans;

    public Transform bip01;
    public Transform head;

	public Transform rightHand;
    public Transform rightHandWep;
	public Transform leftHand;
    public Transform leftHandWep;

	public Transform back;
	public Transform rideHP;
	public Transform[] rideFeet;
	public Transform effectOnBodyHP;

    public Material headMaterial;
    public Material bodyMaterial;
    public Material leftWepMaterial;
    public Material rightWepMaterial;
    public Material backMaterial;
    public Material rideMaterial;
    public Material faceMaterial;
	public Material face2Material;

    public List<Transform> additionHPList = new List<Transform>();

	/// <summary>
	/// Null until GatherAllChaEffect runs with a main model; while it is null, SetEffectEmitState
	/// does nothing.
	/// </summary>
	ParticleSystem[] allChaEffects;


	void OnDestroy()
	{
		StopAllCoroutines ();
	}


	/// <summary>
	/// Makes the ride the main model in both cases; when a body exists it is first parented to the
	/// ride's rideHP point with zero local offset and rotation.
	/// </summary>
	public void CombineCharacterAndRide()
	{
		if (chaModelTrans == null) {
			mainModelObj = rideModelObj;
			mainModelTrans = rideModelTrans;
			return;
		}

		chaModelTrans.parent = rideHP;
		chaModelTrans.localPosition = Vector3.zero;
		chaModelTrans.localRotation = Quaternion.identity;
		mainModelObj = rideModelObj;
		mainModelTrans = rideModelTrans;
	}

	/// <summary>
	/// On the iOS Do the alpha color effect DissolveHueSV, 
	/// the above function will be wrong, Android will not.
	/// So if you are want to do the alpha effect.
	/// You must to use this function for resetting the all
	/// of the materials' shaders.
	/// </summary>
	public void ReImportShader()
	{
		if (headMaterial != null)
			headMaterial.shader = Shader.Find (headMaterial.shader.name);
		if (bodyMaterial != null)
			bodyMaterial.shader = Shader.Find (bodyMaterial.shader.name);
		if (leftWepMaterial != null)
			leftWepMaterial.shader = Shader.Find (leftWepMaterial.shader.name);
		if (rightWepMaterial != null)
			rightWepMaterial.shader = Shader.Find (rightWepMaterial.shader.name);
		if (backMaterial != null)
			backMaterial.shader = Shader.Find (backMaterial.shader.name);
		if (rideMaterial != null)
			rideMaterial.shader = Shader.Find (rideMaterial.shader.name);
		if (faceMaterial != null)
			faceMaterial.shader = Shader.Find (faceMaterial.shader.name);
		if (face2Material != null)
			face2Material.shader = Shader.Find (face2Material.shader.name);

	}

	/// <summary>
	/// Caches the ParticleSystems under the main model, so call it after the main model is set,
	/// including after CombineCharacterAndRide; this overload leaves out inactive children.
	/// </summary>
	public void GatherAllChaEffect()
	{
		if (mainModelTrans != null) {
			allChaEffects = mainModelTrans.GetComponentsInChildren<ParticleSystem>();
		}
		else {
			Debug.LogWarning("mainModelTrans == null in GatherAllChaEffect()");
		}
	}

	/// <summary>
	/// Turning off clears live particles at once and stops emission; turning on is deferred to
	/// frame end and is ignored when the main model object is missing or inactive in the hierarchy.
	/// </summary>
	public void SetEffectEmitState(bool emitState)
	{
		if (allChaEffects != null)
		{
			if (emitState == false)
			{
				for (int i = 0; i < allChaEffects.Length; i++)
				{
					allChaEffects[i].Clear(true);
					allChaEffects[i].enableEmission = false;
				}
			}
			else
			{
                if (mainModelObj != null && mainModelObj.activeInHierarchy == true)
                {
                    StartCoroutine(DelayShowEffect());
				}
			}
		}
	}

	/// <summary>
	/// Re-enables emission on every cached effect only after the current frame has finished
	/// rendering.
	/// </summary>
	IEnumerator DelayShowEffect()
	{
		yield return new WaitForEndOfFrame();
		for (int i = 0; i < allChaEffects.Length; i++)
		{
			allChaEffects[i].enableEmission = true;
		}
	}

	/// <summary>
	/// Writes the same _Color into every assigned material and skips null slots without reporting
	/// them.
	/// </summary>
	public void ChangeWholeColor(Color color)
    {
		if (headMaterial != null)
			headMaterial.SetColor("_Color", color);
		if (bodyMaterial != null)
			bodyMaterial.SetColor("_Color", color);
		if (leftWepMaterial != null)
			leftWepMaterial.SetColor("_Color", color);
		if (rightWepMaterial != null)
			rightWepMaterial.SetColor("_Color", color);
		if (backMaterial != null)
			backMaterial.SetColor("_Color", color);
		if (rideMaterial != null)
			rideMaterial.SetColor("_Color", color);
		if (faceMaterial != null)
			faceMaterial.SetColor("_Color", color);
		if (face2Material != null)
			face2Material.SetColor("_Color", color);
    }

	/// <summary>
	/// On the head material, _Color1 holds the hair tint and _Color2 the helmet tint; with no head
	/// material, nothing changes and false is returned.
	/// </summary>
	public bool ChangeHairColor(Color color)
    {
		if (headMaterial != null)
        {
			headMaterial.SetColor("_Color1", color);
			return true;
		}
		
		return false;
    }
	
	public bool ChangeHelmetColor(Color color)
	{
		if (headMaterial != null)
		{
			headMaterial.SetColor("_Color2", color);
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Unlike the head, each part tint sets _Color1 to black before writing the chosen color into
	/// _Color2.
	/// </summary>
	public bool ChangeBodyColor(Color color)
	{
		if (bodyMaterial != null)
		{
			bodyMaterial.SetColor("_Color1", Color.black);
			bodyMaterial.SetColor("_Color2", color);
			return true;
		}
		
		return false;
	}
	
	public bool ChangeLeftWepColor(Color color)
	{
		if (leftWepMaterial != null)
		{
			leftWepMaterial.SetColor("_Color1", Color.black);
			leftWepMaterial.SetColor("_Color2", color);
			return true;
		}
		
		return false;
	}
	
	public bool ChangeRightWepColor(Color color)
	{
		if (rightWepMaterial != null)
		{
			rightWepMaterial.SetColor("_Color1", Color.black);
			rightWepMaterial.SetColor("_Color2", color);
			return true;
		}
		
		return false;
	}
	
	public bool ChangeBackColor(Color color)
	{
		if (backMaterial != null)
		{
			backMaterial.SetColor("_Color1", Color.black);
			backMaterial.SetColor("_Color2", color);
			return true;
		}
		
		return false;
	}
	
	public bool ChangeRideColor(Color color)
	{
		if (rideMaterial != null)
		{
			rideMaterial.SetColor("_Color1", Color.black);
			rideMaterial.SetColor("_Color2", color);
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Parses "r,g,b" integers on a 0–255 scale into an opaque Color, e.g. "255,128,0" gives (1,
	/// 0.502, 0). Null, empty or fewer than three parts give white, and extra parts are ignored.
	/// Values above 255 are not clamped, and a non-integer part makes int.Parse throw.
	/// </summary>
	public static Color GetColorFromString(string colorStr)
	{
		if (string.IsNullOrEmpty(colorStr))
		{
			return Color.white;
		}
		
		string[] colorArray = colorStr.Split(","[0]);
		if (colorArray == null || colorArray.Length < 3)
		{
			return Color.white;
		}
		
		int r = int.Parse(colorArray[0]);
		int g = int.Parse(colorArray[1]);
		int b = int.Parse(colorArray[2]);
		
		Color color = new Color((float)r / 255.0f, (float)g / 255.0f, (float)b / 255.0f);
		return color;
	}
}
