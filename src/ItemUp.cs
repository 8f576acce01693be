/*
 * Animates a pickup object through its life in one coroutine started from Start. The object spins
 * and floats until something sets opened. It then drops back to its starting position and plays
 * the open effects and animations. Its child objects fly along a swirling path to a point in front
 * of the camera, or a fixed wait runs for huge-lucky pickups. Finally its renderers fade out and
 * are hidden. Arrival and end events are raised along the way, and one-shot events have all their
 * handlers removed after firing.
 */
using System;
using UnityEngine;
using System.Collections;

public class ItemUp : MonoBehaviour
{
	public delegate void EventHandler(ItemUp itemUp);

	public enum FlyingRotateMode
	{
		none = 0,
		Y = 1,
		Random = 2
	}

	public event EventHandler firstObjArrivedCallback;

	public event EventHandler objArrivedCallback;

	public event EventHandler endCallback;

	public float idleRotAngle = 90f;

	public float downSpeed = 9.86f;

	public AnimationCurve idleFloatingCurve = new AnimationCurve(new Keyframe(0f, -1f), new Keyframe(0.5f, 1f), new Keyframe(1f, -1f));

	public AnimationCurve downCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));

	public bool isHugeLucky;

	public Transform shadow;

	public ParticleSystem[] idleParticles;

	public GameObject[] setActiveObjs;

	public Animation[] openAnims;

	public float openAnimsSpeed = 1f;

	public float openAnimsPlaybackTime = 1.5f;

	public Transform[] flyingObjs;

	public float flyingObjectSize = 1f;

	public float flyingTime = 0.5f;

	public float flyingOffset = 0.1f;

	public AnimationCurve flyingCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));

	private Vector3[] flyingObjsPose;

	private Vector3[] flyingRndAxis;

	private Quaternion[] flyingRot;

	private bool[] flyDoneFlags;

	/// <summary>
	/// An empty array means scales are not yet recorded; they are captured once, so opening again
	/// does not compound the scaling.
	/// </summary>
	private float[] originalFlyingObjsScale = new float[0];

	public FlyingRotateMode flyingRotateMode;

	private Vector3 flyingTargetPose;

	public bool tweakObjectSizeByScreenRes;

	public Vector3 relativeTargetPose = new Vector3(0f, 4f, 0.5f);

	public Transform hugeLuckyRoot;

	public ParticleSystem[] hugeLuckyParticles;

	public Renderer[] objRens;

	public Material[] objDisappearMats;

	public ParticleSystem[] particles;

	public float disappearTime = 0.35f;

	public bool opened;

	private GameObject thisObj;

	private Transform thisTransform;

	private Vector3 defaultPos;

	public string audioClipName = string.Empty;

	public Transform ThisTransform
	{
		get
		{
			return thisTransform;
		}
	}

	/// <summary>
	/// Removes every handler from all three events so subscribers are not held after the object is
	/// gone.
	/// </summary>
	private void OnDestroy()
	{
		if (objArrivedCallback != null)
		{
			Delegate[] invocationList = objArrivedCallback.GetInvocationList();
			for (int i = 0; i < invocationList.Length; i++)
			{
				objArrivedCallback -= (EventHandler)invocationList[i];
			}
			objArrivedCallback = null;
		}
		if (firstObjArrivedCallback != null)
		{
			Delegate[] invocationList2 = firstObjArrivedCallback.GetInvocationList();
			for (int j = 0; j < invocationList2.Length; j++)
			{
				firstObjArrivedCallback -= (EventHandler)invocationList2[j];
			}
			firstObjArrivedCallback = null;
		}
		if (endCallback != null)
		{
			Delegate[] invocationList3 = endCallback.GetInvocationList();
			for (int k = 0; k < invocationList3.Length; k++)
			{
				endCallback -= (EventHandler)invocationList3[k];
			}
			endCallback = null;
		}
	}

	private void Start()
	{
		thisObj = base.gameObject;
		thisTransform = base.transform;
		defaultPos = thisTransform.position;
		// The pickup idles half a unit above its recorded position, and the drop phase lerps it
		// back down.
		thisTransform.position += Vector3.up * 0.5f;
		StartCoroutine(StartCo());
	}

	private IEnumerator StartCo()
	{
		while (!opened)
		{
			// Skipped while timeScale is 0, so the idle motion freezes during a pause.
			if (Time.timeScale != 0f)
			{
				thisTransform.Rotate(Vector3.up, idleRotAngle * Time.deltaTime);
				thisTransform.position += Vector3.up * 0.0005f * idleFloatingCurve.Evaluate(Time.time * 0.5f);
			}
			yield return 0;
		}
		for (int i = 0; i < idleParticles.Length; i++)
		{
			idleParticles[i].enableEmission = false;
		}
		Vector3 nowPos = thisTransform.position;
		float downT = 0f;
		while (true)
		{
			thisTransform.position = Vector3.Lerp(nowPos, defaultPos, downCurve.Evaluate(downT));
			// Advances by deltaTime times downSpeed, so with 9.86 the drop takes about a tenth of
			// a second.
			downT += Time.deltaTime * downSpeed;
			if (downT > 1f)
			{
				break;
			}
			yield return 0;
		}
		Transform camTrans = Camera.main.transform;
		// Computed once from the main camera, so later camera movement does not move the target;
		// the default offset is 4 up and 0.5 forward.
		flyingTargetPose = camTrans.position + camTrans.right * relativeTargetPose.x + camTrans.up * relativeTargetPose.y + camTrans.forward * relativeTargetPose.z;
		if (isHugeLucky)
		{
			if (hugeLuckyRoot != null && StateControl.Instance != null)
			{
				hugeLuckyRoot.position = StateControl.CameraSpot.position;
			}
			for (int i = 0; i < hugeLuckyParticles.Length; i++)
			{
				hugeLuckyParticles[i].Play();
			}
		}
		for (int i = 0; i < setActiveObjs.Length; i++)
		{
			setActiveObjs[i].SetActive(true);
		}
		for (int i = 0; i < openAnims.Length; i++)
		{
			openAnims[i][openAnims[i].clip.name].speed = openAnimsSpeed;
			openAnims[i].Play();
		}
		if (originalFlyingObjsScale.Length == 0)
		{
			originalFlyingObjsScale = new float[flyingObjs.Length];
			for (int i = 0; i < flyingObjs.Length; i++)
			{
				originalFlyingObjsScale[i] = flyingObjs[i].localScale.x;
			}
		}
		float screenRatio = 1f;
		if (tweakObjectSizeByScreenRes)
		{
			float dpi = Screen.dpi;
			if (Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.Android)
			{
				dpi = 132f;
			}
			else if (dpi < 25f || dpi > 1000f)
			{
				dpi = 132f;
			}
			// Ratio is a reference screen width of 7.7576 inches divided by this screen's width in
			// inches. At 132 dpi a 1024-pixel width gives 7.7576 inches and ratio 1, while 2048
			// pixels gives 0.5. Desktops and out-of-range mobile dpi values use 132.
			screenRatio = 7.7576f / ((float)Screen.width / dpi);
		}
		for (int i = 0; i < flyingObjs.Length; i++)
		{
			if (tweakObjectSizeByScreenRes)
			{
				flyingObjs[i].localScale = Vector3.one * originalFlyingObjsScale[i] * screenRatio;
			}
			else
			{
				flyingObjs[i].localScale = Vector3.one * originalFlyingObjsScale[i] * flyingObjectSize;
			}
		}
		yield return new WaitForSeconds(openAnimsPlaybackTime);
		float t = 0f;
		// t grows by 1 per flyingTime seconds. Each object starts flyingOffset later than the
		// previous one, so with 0.5 seconds and offset 0.1, object 2 starts 0.1 seconds in.
		float speed = 1f / flyingTime;
		if (!isHugeLucky)
		{
			if (flyingObjs.Length > 0)
			{
				RecordFlyingObjsPose();
				while (true)
				{
					bool flyDone = Fly(t, flyingOffset, flyingTargetPose);
					t += Time.deltaTime * speed;
					if (flyDone)
					{
						break;
					}
					yield return null;
				}
			}
		}
		else
		{
			// Huge-lucky pickups skip the flight and wait a fixed time while their particles play.
			yield return new WaitForSeconds(3.2f);
		}
		for (int i = 0; i < particles.Length; i++)
		{
			particles[i].enableEmission = false;
		}
		t = 0f;
		speed = 1f / disappearTime;
		if (objRens.Length > 0)
		{
			// Renderers without _TintColor keep the default color here and are never recolored in
			// the fade.
			Color[] originalColors = new Color[objRens.Length];
			for (int i = 0; i < objRens.Length; i++)
			{
				if (i < objDisappearMats.Length)
				{
					objRens[i].material = objDisappearMats[i];
				}
				if (objRens[i].material.HasProperty("_TintColor"))
				{
					originalColors[i] = objRens[i].material.GetColor("_TintColor");
				}
			}
			while (true)
			{
				t += Time.deltaTime * speed;
				for (int i = 0; i < objRens.Length; i++)
				{
					Color c = originalColors[i];
					// Alpha scales linearly from the original: at t 0.25 it is 75 percent.
					c.a = (1f - t) * originalColors[i].a;
					if (objRens[i].material.HasProperty("_TintColor"))
					{
						objRens[i].material.SetColor("_TintColor", c);
					}
				}
				if (t > 1f)
				{
					break;
				}
				yield return 0;
			}
		}
		for (int i = 0; i < objRens.Length; i++)
		{
			objRens[i].enabled = false;
		}
		for (int i = 0; i < setActiveObjs.Length; i++)
		{
			// Objects carrying a ParticleSystem stay active, so their particles are not cut off.
			if (!setActiveObjs[i].particleSystem)
			{
				setActiveObjs[i].SetActive(false);
			}
		}
		// Raised once; all handlers are then removed so none can fire twice.
		if (endCallback != null)
		{
			endCallback(this);
			Delegate[] invocationList = endCallback.GetInvocationList();
			for (int j = 0; j < invocationList.Length; j++)
			{
				endCallback -= (EventHandler)invocationList[j];
			}
			endCallback = null;
		}
	}

	private void RecordFlyingObjsPose()
	{
		flyingObjsPose = new Vector3[flyingObjs.Length];
		flyingRndAxis = new Vector3[flyingObjs.Length];
		flyingRot = new Quaternion[flyingObjs.Length];
		flyDoneFlags = new bool[flyingObjs.Length];
		for (int i = 0; i < flyingObjs.Length; i++)
		{
			flyingObjsPose[i] = flyingObjs[i].position;
			flyingRot[i] = flyingObjs[i].rotation;
			// Random components from 0 to 360 form the axis that Random rotate mode spins each
			// object around.
			flyingRndAxis[i] = new Vector3(UnityEngine.Random.value * 360f, UnityEngine.Random.value * 360f, UnityEngine.Random.value * 360f);
		}
	}

	/// <summary>
	/// Returns true only on a call where the last object was already marked arrived, which is one
	/// frame after it lands. With three objects, object 2 arrives on frame N and the call on frame
	/// N+1 returns true.
	/// </summary>
	private bool Fly(float t, float tOffset, Vector3 targetPosition)
	{
		bool result = false;
		int count = flyingObjs.Length;
		for (int i = 0; i < count; i++)
		{
			if (flyDoneFlags[i])
			{
				if (i == count - 1)
				{
					result = true;
				}
				continue;
			}
			// A negative local time means this object has not started yet and stays in place.
			float localT = t - tOffset * (float)i;
			if (localT > 0f)
			{
				float time = flyingCurve.Evaluate(localT);
				float angle = (Time.time + localT) * 3f;
				// Swirl radius rises from 0 to 1.5 at local time 0.5, then falls back to 0 at 1,
				// so the object ends exactly on the target.
				float swirlRadius = ((!(localT < 0.5f)) ? (1f - localT) : localT) * 3f;
				flyingObjs[i].position = Vector3.Lerp(flyingObjsPose[i], targetPosition, time) + new Vector3(Mathf.Cos(angle), 0f, Mathf.Sin(angle)) * swirlRadius;
				if (flyingRotateMode == FlyingRotateMode.Random)
				{
					flyingRot[i] = Quaternion.AngleAxis(localT * 720f, flyingRndAxis[i]);
					// Slerping by deltaTime times 20 eases the rotation toward the spin target
					// instead of snapping to it.
					flyingObjs[i].rotation = Quaternion.Slerp(flyingObjs[i].rotation, flyingRot[i], Time.deltaTime * 20f);
				}
				else if (flyingRotateMode == FlyingRotateMode.Y)
				{
					flyingRot[i] = Quaternion.AngleAxis(localT * 720f, Vector3.up);
					flyingObjs[i].rotation = Quaternion.Slerp(flyingObjs[i].rotation, flyingRot[i], Time.deltaTime * 20f);
				}
			}
			if (localT >= 1f)
			{
				// Only object 0 raises the one-shot first-arrival event, whose handlers are then
				// removed; objArrivedCallback fires for every arrival and keeps its handlers.
				if (i == 0 && firstObjArrivedCallback != null)
				{
					firstObjArrivedCallback(this);
					Delegate[] invocationList = firstObjArrivedCallback.GetInvocationList();
					for (int j = 0; j < invocationList.Length; j++)
					{
						firstObjArrivedCallback -= (EventHandler)invocationList[j];
					}
					firstObjArrivedCallback = null;
				}
				if (objArrivedCallback != null)
				{
					objArrivedCallback(this);
				}
				flyDoneFlags[i] = true;
				// Arrived objects are shrunk to near zero instead of being deactivated.
				flyingObjs[i].localScale = Vector3.one * 0.001f;
			}
		}
		return result;
	}
}
