/*
 * Makes an object's material see-through while a collider on one of two layers stays inside its
 * trigger, and fades it back to opaque once that contact stops. OnTriggerStay passes the layer to
 * SetAlpha, which drops alpha to 0.25 at once, flags that contact continues and starts
 * WaitForCharacterLeave unless a wait is already running. That coroutine polls every 0.1 s, and
 * after two polls with no contact it runs the fade-back, which SetAlpha cancels if contact
 * returns. The rest sizes the box collider and draws it as a gizmo.
 */
using UnityEngine;
using System.Collections;

public class AlphaTrigger : MonoBehaviour 
{
	/// <summary>
	/// Alpha used while occupied; the fade lerps from this value at alphaProgress 1 to full opacity
	/// at 0.
	/// </summary>
	private const float alpha = 0.25f;

	bool bShowTrigger = true;
	bool bLastShowTrigger = true;
	bool bShowTextureTrigger = true;
	bool bLastShowTextureTrigger = true;
	[HideInInspector]
	public float centerPosYOffset = 0;
	[HideInInspector]
	public float centerPosY = 0;

	public bool ShowTrigger
	{
		get { return bShowTrigger; }
		set 
		{ 
			bShowTrigger = value;
		}
	}
	
	public bool LastShowTrigger
	{
		get { return bLastShowTrigger; }
		set { bLastShowTrigger = value; }
	}

	public bool ShowTextureTrigger
	{
		get { return bShowTextureTrigger; }
		set 
		{ 
			bShowTextureTrigger = value;
			foreach(Transform child in this.gameObject.transform)
			{
				child.gameObject.SetActive(bShowTextureTrigger);
			}
		}
	}

	public bool LastShowTextureTrigger
	{
		get { return bLastShowTextureTrigger; }
		set { bLastShowTextureTrigger = value; }
	}

	public float CenterPosYOffset
	{
		get { return centerPosYOffset; }
		set 
		{
			this.centerPosYOffset = value;
		}
	}

	void OnDestroy()
	{
		if (myMaterial != null)
		{
			GameObject.DestroyImmediate(myMaterial);
			myMaterial = null;
		}
	}
	
	void Awake()
	{
		if (myRenderer == null)
		{
			myRenderer = GetComponentInChildren<Renderer>();
		}
			
		// Renderer.material gives this renderer its own material copy, so fading leaves other
		// objects that share the material unchanged; OnDestroy destroys that copy.
		myMaterial = myRenderer.material;
	}
	
	void OnTriggerStay(Collider other)
	{
		SetAlpha(other.gameObject.layer);
	}
	
	void SetAlpha(int layer)
	{
		if (layer == LayerDefines.CharacterOffsetLayer || layer == LayerDefines.InputSItemLayer)
		{
			// Comparing against 1 keeps repeated OnTriggerStay calls from setting the colour on
			// every physics step.
			if (alphaProgress != 1.0f) 
			{
				alphaProgress = 1.0f;
				myMaterial.SetColor("_Color", new Color( 1f, 1.0f, 1.0f, alpha ));
			}
			bContinueWaitChaLeave = true;
			
			if(!bWaitingCharacterLeave)
			{
				// A running fade-back is stopped so it cannot keep raising alpha while contact is
				// back; StopAllCoroutines ends every coroutine on this component.
				if (bRecovering) 
				{
					StopAllCoroutines();
					bRecovering = false;
				}
				StartCoroutine(WaitForCharacterLeave());
			}
		}
	}
	
	IEnumerator WaitForCharacterLeave()
	{
		bWaitingCharacterLeave = true;
		int temp = 0;
		// Example: while a stay is reported before every poll, temp keeps resetting to 0; after
		// the last report it reaches 1 and then 2, so the fade starts about 0.2 s after contact
		// ends.
		while(temp < 2)
		{
			temp++;
			if(bContinueWaitChaLeave)
			{
				temp = 0;
				bContinueWaitChaLeave = false;
			}
			yield return new WaitForSeconds(0.1f);
		}
		
		bWaitingCharacterLeave = false;
		bRecovering = true;
		while(alphaProgress > 0)
		{
			// alphaProgress falls at 5 per second, so the fade from 0.25 to 1 takes about 0.2 s.
			alphaProgress -= Time.deltaTime * 5f;
			myMaterial.SetColor( "_Color", new Color(1f, 1.0f, 1.0f, Mathf.Lerp(1.0f, alpha, alphaProgress)) );
			yield return 0;
		}
		// The last step can take alphaProgress below 0, so full opacity is set explicitly.
		myMaterial.SetColor( "_Color", new Color(1f, 1.0f, 1.0f, 1.0f));
		bRecovering = false;
	}
	
	Renderer myRenderer;
	float alphaProgress;
	bool bContinueWaitChaLeave;
	bool bWaitingCharacterLeave;
	bool bRecovering;
	Material myMaterial;
	BoxCollider boxCollider;

	public void SetColliderSize(float width, float height)
	{
		if (boxCollider == null)
		{
			boxCollider = GetComponent<BoxCollider>();
		}
			
		boxCollider.size = new Vector3(width, height, 1);
		// Keeps the collider's bottom at centerPosYOffset: height 4 with offset 0.5 gives centre y
		// 2.5.
		centerPosY = height / 2;
		boxCollider.center = new Vector3(boxCollider.center.x, centerPosY + centerPosYOffset, boxCollider.center.z);
	}

	/// <summary>
	/// Uses the centerPosY stored by the last SetColliderSize, so that should run first; unlike
	/// SetColliderSize, this also replaces the centre's x.
	/// </summary>
	public void SetColliderCenter(float horizontalPos, float verticalOffset)
	{
		if (boxCollider == null)
		{
			boxCollider = GetComponent<BoxCollider>();
		}
		centerPosYOffset = verticalOffset;
		boxCollider.center = new Vector3(horizontalPos, centerPosY + centerPosYOffset, boxCollider.center.z);
	}

	void OnDrawGizmos()  
	{
		if(!bShowTrigger)
			return;

		if (boxCollider == null)
		{
			boxCollider = GetComponent<BoxCollider>();
		}
		Gizmos.color = new Color(0, 1, 0, 0.5f);
		Vector3 pos = new Vector3(transform.position.x - boxCollider.center.x, transform.position.y + boxCollider.center.z, transform.position.z + boxCollider.center.y);
		Gizmos.DrawCube(pos, boxCollider.bounds.size);
		Gizmos.color = new Color(1, 1, 1, 1);
		Gizmos.DrawWireCube(pos, boxCollider.bounds.size);
	}
}
