/*
 * Drives a camera that orbits a sphere centre to bring one book of a ring of book transforms to
 * the front. Textures are loaded in Awake, and each book registered through AddGameObject re-runs
 * the ring layout. Update reads touch state and LateUpdate acts on it in the same frame: dragging
 * rotates the camera directly, while release or tap starts an eased auto-rotation toward a chosen
 * book. actionPercent, clockwise, curTargetTrans and bNeedAutoMove are the shared state between
 * these paths and RotateTo, which callers use to jump to an index. Selection is reported through
 * selectScrollItemEvent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ScrollController : MonoBehaviour {
	private const string BOOK_LAYER = "3dGUI";
	private const string GUI_LAYER = "2dGUI";

	// Events
	public SelectScrollItemDelegate selectScrollItemEvent;

	// static member
	private static ScrollController _instance;

	// members

	private Dictionary<int, Texture2D> listTexture = new Dictionary<int,Texture2D>();

	//dynamic member
	private Transform curTargetTrans;

	/// <summary>
	/// Books indexed by their bookIndex. Slots never filled stay null.
	/// </summary>
	private Transform[] targetPosArray;
	
	/// <summary>
	/// Camera-to-sphere distance measured in Awake. It sets the ring radius (0.6 of it) and the tap
	/// raycast length.
	/// </summary>
	private float magHit;
	//Center of sphere
	public Transform transSphere;
	
	// where the camera look
	public Vector3 spotToLook = Vector3.zero;
	
	//recordPos of last frame touch
	private Vector2 lastTouchPos = Vector2.zero;
	/// <summary>
	/// Touch x already applied by the last drag rotation, so each frame rotates only the new
	/// movement.
	/// </summary>
	private Vector2 deltaTouchPos = Vector2.zero;
	private Vector2 curTouchPos = Vector2.zero;

	public GameObject worldObj;
	
	//isWorking or not
	private bool bNeedAutoMove = false;
	/// <summary>
	/// Computed in LateUpdate and read by the next Update. While true, Update leaves the touch
	/// flags at their last values.
	/// </summary>
	private bool bConstraintTouch = false;
	
	//rotate direction
	private int clockwise = 0;
	
	//percent of rotate
	private float actionPercent = 1;
	/// <summary>
	/// Subtracted from deltaTouchPos while dragging; Update resets it to 0 on each press frame.
	/// </summary>
	float fAmount = 0.0f;

	private bool bIsTouchUp = false;
	private bool bIsTouchDown = false;
	private bool bIsPressDown = false;

	private Transform myTrans;
	private Camera myCam;

	#region getter
	public static ScrollController Instance
	{
		get
		{
			return _instance;
		}
		set
		{
			_instance = value;
		}
	}

	public int BookCount
	{
		get
		{
			return targetPosArray != null ? targetPosArray.Length : 0;
		}
	}

	public int TextureListCount
	{
		get
		{
			return listTexture.Count;
		}
	}

	public float CamToSphereDis
	{
		get
		{
			return magHit;
		}
	}

	public Transform MyTrans
	{
		get
		{
			return myTrans;
		}
	}
	
	public Camera MyCam
	{
		get
		{
			return myCam;
		}
	}

	/// <summary>
	/// Lazily caches the component camera, then returns the world point at the viewport centre on
	/// the near plane.
	/// </summary>
	public Vector3 CameraCenterPoint
	{
		get
		{
			if(myCam == null)
			{
				myCam = camera;
			}
			return myCam.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, myCam.nearClipPlane));
		}
	}

	public Vector3 CameraRelativeUp
	{
		get
		{
			if(myCam == null)
			{
				myCam = camera;
			}
			// The matrix times a Vector3 transforms a direction (w = 0), giving the camera's up
			// axis in world space.
			return myCam.cameraToWorldMatrix * Vector3.up;
		}
	}

	public Vector3 CameraRelativeLook
	{
		get
		{
			if(myCam == null)
			{
				myCam = camera;
			}
			// Camera space looks down −z, so back maps to the camera's view direction in world
			// space.
			return myCam.cameraToWorldMatrix * Vector3.back;
		}
	}
	#endregion



	#region public function
	/// <summary>
	/// obj must be a Transform carrying a Book. A book whose index has no loaded texture is
	/// disabled and left out of the ring.
	/// </summary>
	public void AddGameObject(UnityEngine.Object obj)
	{
		if(targetPosArray == null)
		{
			targetPosArray = (Transform[])Array.CreateInstance(typeof(Transform), 0);
		}

		int index = (obj as Transform).GetComponent<Book>().bookIndex;
		if(index >= listTexture.Count)
		{
			(obj as Transform).collider.isTrigger = false;
			(obj as Transform).gameObject.SetActive(false);
			return;
		}
		(obj as Transform).GetComponent<Book>().bookIndex = index;
		(obj as Transform).gameObject.layer = LayerMask.NameToLayer(BOOK_LAYER);
		if(index >= targetPosArray.Length)
		{
			// The array grows to index+1 so the slot matches bookIndex. Any lower slots not yet
			// added stay null.
			Array.Resize<Transform>(ref targetPosArray, index+1);
		}
		targetPosArray.SetValue(obj, index);
		// Every add redoes the whole layout, so the ring is re-spaced for the new count.
		SortGameObject();
	}

	int _invisibleCount;
	public int InvisibleCount
	{
		get
		{
			return _invisibleCount;
		}
	}

	private void SortGameObject()
	{
		if(targetPosArray.Length == 0)
		{
			return;
		}

		float swingAngle = 360f / targetPosArray.Length;
		// This reduces to 3 when there are fewer books than textures and at least 8 books (swing ≤
		// 45°), and to 1 otherwise.
		_invisibleCount = BookCount - (BookCount != TextureListCount ? ((swingAngle <= 45f) ? BookCount - 3 : BookCount - 1) : BookCount - 1);

		float curAngle;

		Vector3 center = Vector3.zero;
		
		for(int i = 0; i < targetPosArray.Length; i++)
		{
			if(targetPosArray[0] == null)
			{
				return;
			}

			center = transSphere.position;

			if(i == 0)
			{
				// Book 0 is pulled onto a circle of radius 0.6 × magHit along its current
				// direction from the centre.
				float mult = magHit * 0.6f;
				Vector3 BB = center + (targetPosArray[i].position - center).normalized * mult;

				targetPosArray[i].position = BB;
			}
			else
			{
				// set other position and rotation
				if(targetPosArray[i] != null && transSphere != null)
				{
					// Each later book starts where book 0 currently is. Because book 0 turns
					// −swingAngle after every step, book i ends i steps round. With 8 books, book
					// 3 sits at −135°. After the loop, book 0 has turned a full 360° back to its
					// start.
					targetPosArray[i].position = targetPosArray[0].position;
					targetPosArray[i].LookAt(spotToLook, transSphere.up);
				}
			}
			targetPosArray[0].RotateAround(center, transSphere.up, -swingAngle);
			if(targetPosArray[i] != null && 
				targetPosArray[i].GetComponent<Book>().bookIndex == Book.CurrFrontIndex)
			{
				curTargetTrans = targetPosArray[i];
				curAngle = myCam.WorldToViewportPoint(curTargetTrans.position).x;
				// The front book decides the initial auto-move: left of the viewport centre gives
				// 1, right gives −1, exactly centred gives 0.
				clockwise = curAngle == 0.5 ? 0 : (curAngle < 0.5 ? 1 : -1);
				bNeedAutoMove = true;
				actionPercent = 0;
			}
		}
	}

	/// <summary>
	/// Textures are numbered in load order, and loading stops at the first number that
	/// External.CheckZoneTable rejects. Only non-Texture2D entries skip numbering.
	/// </summary>
	private void LoadTexture()
	{
		int number = 0;
		string strPath = "Texture/";
		UnityEngine.Object[] textures = Resources.LoadAll(strPath, typeof(Texture2D));
		foreach(var iTem in textures)
		{
			Texture2D curTex = iTem as Texture2D;
			if(curTex != null)
			{
				if(External.CheckZoneTable(number))
				{
					listTexture.Add(number, curTex);
				}
				else
				{
					break;
				}
				number++;
			}
		}
		// This only nulls the local array's elements; the dictionary keeps its own references.
		Array.Clear(textures,0, textures.Length);
	}

	public Texture2D TextureList(int iIndex)
	{
		Texture2D retval = null;
		if(listTexture.ContainsKey(iIndex))
		{
			retval = listTexture[iIndex];
		}
		return retval;
	}

	public void DeSelect()
	{
		if(selectScrollItemEvent != null)
		{
			// Reports a deselect as the negated texture count, a value no valid index can take.
			selectScrollItemEvent(TextureListCount * -1);
		}
	}
	public void Select(int iIndex)
	{
		if(selectScrollItemEvent != null)
		{
			selectScrollItemEvent(iIndex);
		}
	}
	
	/// <summary>
	/// Returns false for an out-of-range index, and also when the index is already in front and
	/// idle, after firing Select. Otherwise it returns true and may start an auto-rotation.
	/// </summary>
	public bool RotateTo(int iIndex)
	{
		if(iIndex < 0 || iIndex >= TextureListCount)
		{
			return false;
		}
		// While a rotation is running, a request in the direction already being turned is absorbed
		// without retargeting.
		if(actionPercent < 1)
		{
			if( (clockwise == 1) == (iIndex < Book.CurrFrontIndex) )
			{
				return true;
			}
		}
		if(iIndex == Book.CurrFrontIndex)
		{
			if(actionPercent >= 1)
			{
				Select(iIndex);
				return false;
			}
			return true;
		}

		bool isFinded = false;
		int preIndex = 0;
		int i = 0;

		// The scan records where the current target sits and stops at the first book carrying the
		// requested index. A higher index turns the camera −1, a lower one +1.
		for(; i < targetPosArray.Length; i++)
		{
			if(curTargetTrans.Equals(targetPosArray[i]))
			{
				preIndex = i;
			}
			if(targetPosArray[i].GetComponent<Book>().bookIndex == iIndex)
			{
				curTargetTrans = targetPosArray[i];
				clockwise = iIndex >= Book.CurrFrontIndex ? -1 : 1;
				bNeedAutoMove = true;
				actionPercent = 0;
				isFinded = true;
				break;
			}
		}
		// When no book holds the index, the target steps _invisibleCount slots past the current
		// one, wrapping once. With 8 books, slot 6 + 3 = 9 wraps to 1.
		if(!isFinded)
		{
			if(Book.CurrFrontIndex != curTargetTrans.GetComponent<Book>().bookIndex)
			{
				return true;
			}

			int ioffset = iIndex - Book.CurrFrontIndex;

			preIndex += _invisibleCount;
			if(preIndex < 0 || preIndex >= targetPosArray.Length)
			{
				preIndex += preIndex <= 0 ? targetPosArray.Length : -targetPosArray.Length;
			}

			curTargetTrans = targetPosArray[preIndex];
			clockwise = ioffset >= 0 ? -1 : 1;
			bNeedAutoMove = true;
			actionPercent = 0;
		}
		return true;
	}

	/// <summary>
	/// Reactivates the "World" object, looked up once by name, and this controller's object.
	/// </summary>
	public static void showBook()
	{
		if(_instance == null) return;

		if(_instance.worldObj == null)
		{
			_instance.worldObj = GameObject.Find("World");
		}
		
		if(!_instance.worldObj.activeSelf)
		{
			_instance.worldObj.SetActive(true);
		}

		_instance.gameObject.SetActive(true);
	}

	
	public static void hideBook(bool bBGShow = true, bool bBookShow = false)
	{
		if(_instance == null) return;

		if(_instance.worldObj == null)
		{
			_instance.worldObj = GameObject.Find("World");
		}
		
		// World is only ever switched while active, so bBookShow cannot turn it back on. With the
		// defaults, the background stays and the world hides.
		if(_instance.worldObj.activeSelf)
		{
			_instance.worldObj.SetActive(bBookShow);
		}

		_instance.gameObject.SetActive(bBGShow);
	}
	
	
	#endregion

	#region eventfunction
	void Awake()
	{
		// The first instance to wake keeps the static slot; later ones do not replace it.
		if(_instance == null)
		{
			_instance = this;
		}
		if(transSphere == null)
		{
			transSphere = GameObject.Find("Sphere").transform;
		}

		myTrans = transform;
		myCam = camera;
		magHit = Vector3.Distance(transSphere.position, myTrans.position);
		// Books face a point 5 units below the sphere centre.
		spotToLook = transSphere.position + Vector3.down * 5;
		if(myTrans.Find("Meters") != null)
		{
			myTrans.Find("Meters").animation.wrapMode = WrapMode.Loop;
		}
		if(TextureListCount == 0)
		{
			LoadTexture();
		}
	}

	// Use this for initialization
	void Start() 
	{
		SmoothLookAt(transSphere);
	}
	
	// Called on the death
	void OnDestroy()
	{
		// Releases books, textures and every event handler, clears the static instance, and tells
		// External to clean up.
		if(targetPosArray != null)
		{
			Array.Clear(targetPosArray, 0, targetPosArray.Length);
		}
		listTexture.Clear();
		if(selectScrollItemEvent != null)
		{
			Delegate[] eventArray = selectScrollItemEvent.GetInvocationList();
			for (int i = 0; i < eventArray.Length; i++) 
			{
				selectScrollItemEvent -= (SelectScrollItemDelegate)eventArray[i];
			}
		}
		selectScrollItemEvent = null;

		_instance = null;

		External.OnDestroy();
	}
	
	// Update is called once per frame
	void Update ()
	{
		//multi-Touch
		if(GameInputHelper.GetTouchCount() > 1)
		{
			return;
		}

		//constraint Touch
		if(bConstraintTouch)
		{
			return;
		}

		//TouchInput
		bIsTouchUp = GameInputHelper.IsTouchUp();
		bIsTouchDown = GameInputHelper.IsTouchDownTweak();
		bIsPressDown = GameInputHelper.IsKeepingTouch() && GameInputHelper.GetTapCount() == 1;

		//multi-Touch for touch down
		if(bIsTouchDown)
		{
			Vector3 screenPos;
			screenPos = GameInputHelper.GetScreenPosition();
			// Touches at or beyond either horizontal screen edge are ignored.
			if(screenPos.x > 0)
			{
				if(GameInputHelper.GetScreenPosition().x < Screen.width)
				{
					// 强制关闭翻页
					if(CheckAnim() && GameInputHelper.GetTapCount() <= 1)
					{
						// 强制关闭翻页动作
						actionPercent = 1;
						// A single tap during a running rotation snaps straight to its target,
						// because actionPercent 1 applies the whole remaining angle.
						RotateAndTranslateTo(curTargetTrans, clockwise);
					}
					lastTouchPos = GameInputHelper.GetScreenPosition();
					deltaTouchPos = lastTouchPos;
					curTouchPos = deltaTouchPos;
				}
			}
		}
		else if(bIsPressDown)
		{
			if(CheckAnim())
			{
				return;
			}
			curTouchPos = GameInputHelper.GetScreenPosition();
			fAmount = 0.0f;

			if(curTouchPos.x <= 0 || curTouchPos.x >= Screen.width)
			{
				curTouchPos = deltaTouchPos;
			}
			// Dragging right gives 1 and left gives −1, measured from where the touch began.
			clockwise = lastTouchPos.x == curTouchPos.x ? 0 : lastTouchPos.x < curTouchPos.x ? 1 : -1;
		}
	}
	
	void LateUpdate() 
	{
		// Only book animations block the next frame's input here, since the flip check is off.
		bConstraintTouch = External.Check2D() || CheckAnim(false);
		if(GameInputHelper.GetTouchCount() > 1)
		{
			return;
		}

		if(!bIsTouchUp)
		{
			if(bIsPressDown)
			{
				// When Book allows a move in the drag direction, the camera follows the finger.
				// Otherwise it snaps back to the current front book.
				if(Book.CheckSelectedIndex(clockwise))
				{
					deltaTouchPos.x -= fAmount;
					actionPercent = 1;

					RotateAndTranslateTo(null, clockwise);
					// Marks this movement as consumed, so the next frame rotates only by new
					// finger motion.
					deltaTouchPos = curTouchPos;
					return;
				}
				else
				{
					Predicate<Transform> lambda = delegate(Transform tran)
					{
						return tran.GetComponent<Book>().bookIndex == Book.CurrFrontIndex;
					};
					int iFindIndex = Array.FindIndex(targetPosArray, lambda);
					curTargetTrans = targetPosArray[iFindIndex];
					actionPercent = 1;
					RotateAndTranslateTo(curTargetTrans, clockwise);
				}
			}
		}
		else
		{
			// Touch up event
			Predicate<Transform> lambda = delegate(Transform tran)
			{
				return tran.GetComponent<Book>().bookIndex == Book.CurrFrontIndex;
			};
			int iCurIndex = Array.FindIndex(targetPosArray, lambda);
			// The neighbour opposite the drag sign, wrapped. With 8 books, a right drag (1) from
			// slot 0 gives −1, which wraps to 7.
			int preIndex = iCurIndex + (-clockwise);
			if(preIndex < 0)
			{
				preIndex = BookCount - 1;
			}
			if(preIndex > (BookCount - 1))
			{
				preIndex = 0;
			}
			
			// Over 30 screen pixels counts as a swipe; anything shorter is treated as a tap.
			float toushMove = (curTouchPos - lastTouchPos).magnitude;
			if(toushMove > 30)
			{
				bNeedAutoMove = true;
				actionPercent = 0;
				if(Book.CheckSelectedIndex(clockwise))
				{
					// The swipe only advances onto a neighbour whose collider is a trigger.
					// Otherwise actionPercent 1 makes the step below snap back to the current book
					// in one frame.
					if(targetPosArray[preIndex].collider.isTrigger)
					{
						curTargetTrans = targetPosArray[preIndex];
					}
					else
					{
						curTargetTrans = targetPosArray[iCurIndex];
						Vector3 targetPosInScreenSpace = myCam.WorldToViewportPoint(curTargetTrans.position);
						clockwise = targetPosInScreenSpace.x == 0.5f ? 0 : (targetPosInScreenSpace.x < 0.5 ? 1 : -1);
						actionPercent = 1;
					}
				}
				else
				{
					curTargetTrans = targetPosArray[iCurIndex];
					Vector3 targetPosInScreenSpace = myCam.WorldToViewportPoint(curTargetTrans.position);
					clockwise = targetPosInScreenSpace.x == 0.5f ? 0 : (targetPosInScreenSpace.x < 0.5 ? 1 : -1);
					actionPercent = 1;
				}
			}
			else
			{
				Ray ray = myCam.ScreenPointToRay(new Vector3(curTouchPos.x, curTouchPos.y,myCam.nearClipPlane));
				RaycastHit hit;
				
				// The tap hits only the book layer, within the camera-to-sphere distance.
				bNeedAutoMove = Physics.Raycast(ray, out hit, magHit, 1 << LayerMask.NameToLayer(BOOK_LAYER));
				if(bNeedAutoMove && !CheckAnim() && hit.collider.isTrigger)
				{
					actionPercent = 0;
					Transform hitBookTrans = hit.collider.transform;
					Vector3 targetPosInScreenSpace = myCam.WorldToViewportPoint(hitBookTrans.position);
					clockwise = targetPosInScreenSpace.x == 0.5 ? 0 : (targetPosInScreenSpace.x < 0.5 ? 1 : -1);
					// Tapping the book already targeted selects it, and it only rotates further if
					// it is off-centre.
					if(hitBookTrans.Equals(curTargetTrans))
					{
						if(selectScrollItemEvent != null)
						{
							//@note curTargetTrans.GetComponent<Book>().bookIndex equals curBook.bookIndex
							selectScrollItemEvent(curTargetTrans.GetComponent<Book>().bookIndex);
						}
						bNeedAutoMove = clockwise == 0 ? false : true;
						actionPercent = bNeedAutoMove ? 0 : 1;
					}
					curTargetTrans = hitBookTrans;
				}
				else
				{
					// A miss or a blocked tap re-centres on the front book, easing toward it
					// unless it is already centred.
					curTargetTrans = targetPosArray[iCurIndex];
					Vector3 targetPosInScreenSpace = myCam.WorldToViewportPoint(curTargetTrans.position);
					clockwise = targetPosInScreenSpace.x == 0.5 ? 0 : (targetPosInScreenSpace.x < 0.5 ? 1 : -1);
					bNeedAutoMove = clockwise == 0 ? false : true;
					actionPercent = bNeedAutoMove ? 0 : 1;
				}
			}
		}
		if(bNeedAutoMove)
		{
			if(actionPercent < 1)
			{
				// Percent grows by frame time. At 60 fps the first frame turns about 1.7% of the
				// remaining angle, and from 1 s onward the whole remainder is applied.
				actionPercent += Time.deltaTime * 1f; 
			}
			RotateAndTranslateTo(curTargetTrans, clockwise);
		}
	}
	#endregion

	#region Function
	/// <summary>
	/// With a target, the camera turns around the sphere centre by the remaining angle times
	/// actionPercent; 40° left at 0.25 turns 10°. Under 0.1°, auto-move stops. Without a target,
	/// the angle is swept between two screen-x points at mid-height on the near plane. The sign
	/// comes from iclockwise, so 0 means no turn.
	/// </summary>
	private void RotateAndTranslateTo(Transform target, int iclockwise = 0)
	{
		float angle = 0.0f;
		Vector3 center = transSphere.position;
		if(target)
		{
			angle = Vector3.Angle(target.position - center, myTrans.position - center);
			if(angle >= 0.1f)
			{
				angle *= actionPercent;
			}
			else
			{
				bNeedAutoMove = false;
				actionPercent = 1;
				clockwise = 0;
			}
		}
		else
		{
			Vector3 fromWorldPos = myCam.ScreenToWorldPoint(new Vector3(deltaTouchPos.x, Screen.height * 0.5f, myCam.nearClipPlane));
			Vector3 toWorldPos =  myCam.ScreenToWorldPoint(new Vector3(curTouchPos.x, Screen.height * 0.5f, myCam.nearClipPlane));
			angle = Vector3.Angle(fromWorldPos - center, toWorldPos - center);
		}

		angle *= iclockwise;
		myTrans.RotateAround(center, CameraRelativeUp, angle);
	}
	/// <summary>
	/// Lerps the camera's x toward the target's x by actionPercent, keeping y and z.
	/// </summary>
	private void SmoothMoveTo(Transform target)
	{
		if(target)
		{
			Vector3 oldPos = myTrans.position;
			Vector3 newPos = new Vector3(target.position.x, oldPos.y, oldPos.z);
			myTrans.position = Vector3.Lerp(oldPos, newPos, actionPercent);
		}
	}
	private void SmoothLookAt(Transform target)
	{
		if(target)
		{
			myTrans.LookAt(target, CameraRelativeUp);
		}
	}
	/// <summary>
	/// Picks the trigger book whose direction to the sphere centre is closest to the camera's
	/// forward, outputs its side of the viewport, and returns that angle. tTrans is null if no book
	/// qualifies.
	/// </summary>
	private float CheckMinAngle(out Transform tTrans, out int iclockwise)
	{
		Vector3 cameraLook = myTrans.forward;
		var minAngle = 180.0f;
		Transform trans = null;
		for(int i = 0; i < BookCount; i++)
		{
			if(targetPosArray[i] == null)continue;
			var B = transSphere.position - targetPosArray[i].position;
			var angle = Vector3.Angle(cameraLook, B);
			if(angle < minAngle)
			{
				if(!targetPosArray[i].collider.isTrigger)continue;
				minAngle = angle;
				trans = targetPosArray[i];
			}
		}
		tTrans = trans;
		iclockwise = camera.WorldToViewportPoint(tTrans.position).x == 0.5f ? 0 : (myCam.WorldToViewportPoint(tTrans.position).x < 0.5 ? 1 : -1);
		return minAngle;
	}
	#endregion


	#region Check
	/// <summary>
	/// True while any book animates. With bCheckFlip, it is also true while a rotation is
	/// unfinished or the world object is inactive.
	/// </summary>
	public bool CheckAnim(bool bCheckFlip = true)
	{
		var retval = false;
		for(int i = 0; i < targetPosArray.Length; i++)
		{
			retval |= targetPosArray[i].GetComponent<Book>().CheckAnim;
		}
		if(bCheckFlip)
		{
			retval |= actionPercent < 1;
			if(worldObj != null)
			{
				retval |= !worldObj.activeSelf;
			}
		}
		return retval;
	}
	#endregion
}
