/*
 * Controls a full-screen tutorial mask whose circle transform is scaled and moved to frame a
 * target. The mask's darkness is set through the alpha of its black material colour.
 */
using UnityEngine;

public class UITutorialMask : UITComponentBase
{
	public const float originalAlphaValue = 0.7f;

	public Transform circleTrans;

	public SkinnedMeshRenderer skinMeshRenderer;

	private Material maskMaterial;

	protected override void V_Initialize()
	{
		// sharedMaterial is cached, so alpha changes affect every renderer using this material.
		this.maskMaterial = this.skinMeshRenderer.sharedMaterial;
	}

	public void SetCircleScale(Vector3 scaleVec)
	{
		if (this.circleTrans == null)
		{
			Debug.LogWarning("circleTrans == null");
			return;
		}
		// Only x and y are taken; z is always 1.
		this.circleTrans.localScale = new Vector3(scaleVec.x, scaleVec.y, 1f);
	}

	public void SetCircleLocalPos(Vector3 pos)
	{
		if (this.circleTrans == null)
		{
			Debug.LogWarning("circleTrans == null");
			return;
		}
		this.circleTrans.localPosition = pos;
	}

	public void SetMaskAlpha(float alphaValue)
	{
		if (this.maskMaterial != null)
		{
			this.maskMaterial.SetColor("_Color", new Color(0f, 0f, 0f, alphaValue));
		}
		else
		{
			Debug.LogWarning("maskMaterial = null in SetMaskAlpha()");
		}
	}
}
