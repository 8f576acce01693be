/*
 * Keeps a scrolling list of NGUI item objects that is shown through its own view camera, with
 * items stored by string key and recycled through per-name idle pools. A constructor picks one of
 * two setup paths that V_Create later runs. CatchAllObject finds the anchor, offset and camera by
 * GameObject name, while autoInitSetting reads them from a fixed child layout and places the
 * offset and camera from the background's scale. Items added through addItem_LayoutByUser, or
 * through addItemWithKey and then addItemToOffset, are parented under the offset object and
 * entered in _itemList. removeItem detaches an item, deactivates it and parks it for reuse. After
 * each add, and after a remove that leaves too few items, the item count is compared with
 * _iDragableItemAmount and UIDragCamera components are turned on or off, so dragging only works
 * once the list is long enough. V_Create must run before any add, because that is where both
 * dictionaries are created.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace EldaTor
{
    /// <summary>
    /// Scroll view window built on WndBase; all item bookkeeping lives in the two dictionaries, the
    /// counters and the drag threshold below.
    /// </summary>
    public class ScrollViewUI : WndBase
    {
        //~~ ScrollView 最大項目數量
        private const int MAX_ITEM_AMOUNT			= 30;
        //~~ ScrollView 預設可以DragCamera的項目數量
        private const int DEFAULT_DRAGABLE_ITEM_AMOUNT 	= 10;

        public static string  	STR_MAIN_ITEM_NAME = "Main_Item_";
        public static int 		ITEM_COUNT_INIT    = 111;
        public static int 		COUNT_END          = 999;
        /// <summary>
        /// Running number appended to item names when bAutoRename is set, and written into the
        /// item's label by addItem_LayoutByUser; removals never lower it, so a reused object gets a
        /// fresh number.
        /// </summary>
        private int             nItemCount         = 111;
        private int             nItemStrCountIndex = 0;
        /// <summary>
        /// These five names are only read by CatchAllObject, which looks each of them up with
        /// GameObject.Find.
        /// </summary>
        private string          _strAnchorName     = string.Empty;
        private string          _strOffsetName     = string.Empty;
        private string          _strCameraName     = string.Empty;
        private string          _strLeftTop        = string.Empty;
        private string          _strRightBottom    = string.Empty;
        private UIAnchor        _csUIAnchor        = null;
        private UIViewport      _csUIViewPort      = null;
        private GameObject      _gobjOffset        = null;
        private UITable         _csUITable         = null;
        private Camera          _ViewCamera        = null;
        private UIDraggableCamera _UIDraggableCamera = null;
        /// <summary>
        /// Starts as -1 (all bits set) and is overwritten only by autoInitSetting; UnlockInput
        /// writes it back after LockInput has zeroed the mask.
        /// </summary>
        private LayerMask       _cameraEventReceiverMask = -1;
        private GameObject      _TargetPanelGameObj= null;
        /// <summary>
        /// View camera local position after autoInitSetting has moved it up to the top of the
        /// viewport; it is only filled on the auto setup path.
        /// </summary>
        private Vector3         _TopCameraLocalPosition;
        //~~ ScrollView 最大項目數量
        private int             _iMaxItemAmount    = MAX_ITEM_AMOUNT;
        /// <summary>
        /// Visible items by key; its Count is the figure checked against both _iMaxItemAmount and
        /// _iDragableItemAmount.
        /// </summary>
        private Dictionary<string, GameObject>              _itemList = null;
        // 閒置物件池 <keyName, value(閒置物件列表)>
        private Dictionary<string, List<GameObject>>        _idleItemPool = null;
        //~~ ScrollView 預設可以DragCamera的項目數量
        private int             _iDragableItemAmount = DEFAULT_DRAGABLE_ITEM_AMOUNT;
        /// <summary>
        /// On the auto path its first two children serve as the viewport corners, and its
        /// UIDragCamera is the list-wide drag handle toggled together with the items.
        /// </summary>
        private GameObject      _panelBackgroundGameObj = null;
        private GameObject      _scrollViewGameObj = null;
        private string          _itemPrefabName    = string.Empty;
        /// <summary>
        /// Item template; when it is null, V_Create or autoInitSetting loads it from
        /// _itemPrefabName.
        /// </summary>
        private GameObject      _itemGameObj       = null;
        private string          _strItemPrefabPath = string.Empty;
        private UIDragCamera    _csDragCamera      = null;
        /// <summary>
        /// When false, removeItem only detaches and deactivates the object and adds it to no pool;
        /// V_Create sets this back to true.
        /// </summary>
        public bool bUseStandbyList = true;
        private bool _isLock = false;
        public bool isLock { get { return _isLock; } }
        public bool bAutoRename = true;
        public bool autoResizeCamera = true;
        /// <summary>
        /// Set to true only by the two constructors that take the background object first; V_Create
        /// reads it to choose autoInitSetting over CatchAllObject.
        /// </summary>
        private bool _bCreateScrollViewUI_Auto = false;
        /// <summary>
        /// Reads and writes the view camera's depth, so it needs _ViewCamera to have been found by
        /// the setup that V_Create runs.
        /// </summary>
        public float depth
        {
            get
            {
                return _ViewCamera.depth;
            }
            set
            {
                _ViewCamera.depth = value;
            }
        }
        public Vector3 topCameraLocalPosition
        {
            get
            {
                return _TopCameraLocalPosition;
            }
        }

        /// <summary>
        /// Stored without any check and used from the next add or remove on; unlike in the
        /// constructors, zero is kept as zero here.
        /// </summary>
        public int dragableItemAmount
        {
            set
            {
                _iDragableItemAmount = value;
            }
        }
        
        /// <summary>
        /// Default setup for the named-lookup path: the names are left empty, so SetAnchorName,
        /// SetOffsetName and SetCameraName are how they get supplied before V_Create runs
        /// CatchAllObject.
        /// </summary>
        public ScrollViewUI( ProcBase proc, int iDragableItemAmount = 0, int iMaxItemAmount = 0) : base( proc )
        {
            _prefabName             = "Main/Main_ViewUI_H";
            _anchor                 = UIAnchor.Side.Center;
            _bUIRoot				= true;
            _pixelPerfect			= false;
            _panelBackgroundGameObj = null;
            _TargetPanelGameObj     = null;
            _strAnchorName          = string.Empty;
            _strOffsetName          = string.Empty;
            _strCameraName          = string.Empty;
            _itemPrefabName         = string.Empty;
            _strItemPrefabPath      = string.Empty;
            _strLeftTop             = string.Empty;
            _strRightBottom         = string.Empty;
			
			_iDragableItemAmount = iDragableItemAmount;
			// Zero means "not given" and falls back to the constant (10); negative values pass
			// through unchanged.
			if( _iDragableItemAmount == 0 )
			{
				_iDragableItemAmount 	= DEFAULT_DRAGABLE_ITEM_AMOUNT;
			}
			
			//~~ ScrollView 最大項目數量
			_iMaxItemAmount = iMaxItemAmount;
			// Same fallback for the item cap: 0 gives MAX_ITEM_AMOUNT, which is 30.
			if( _iMaxItemAmount == 0 )
			{
				_iMaxItemAmount		= MAX_ITEM_AMOUNT;
			}
		}

        /// <summary>
        /// Full named-lookup setup: every string here is a GameObject name that CatchAllObject
        /// passes to GameObject.Find, and PanelGameObj becomes the target for forwarded item
        /// events.
        /// </summary>
        public ScrollViewUI( ProcBase proc, 
                            string 		scrollViewPrefabName,
                            string 		strAnchorName,
                            string 		strOffsetName,
                            string 		strCameraName,
                            string 		itemPrefabName,
                            string 		itemPrefabPath,
                            GameObject 	sviewBackgroundObj,
                            string 		strLeftTop,
                            string 		strRightBottom,
                            GameObject  PanelGameObj,
                            int 		iDragableItemAmount = 0, 
							int 		iMaxItemAmount      = 0) : base( proc )
		{
			_prefabName             = scrollViewPrefabName;
			_anchor                 = UIAnchor.Side.Center;
			_bUIRoot				= true;
			_pixelPerfect			= false;
			_bCreateScrollViewUI_Auto = false;
			_strAnchorName          = strAnchorName;
			_strOffsetName          = strOffsetName;
			_strCameraName          = strCameraName;
			_itemPrefabName         = itemPrefabName;
            _strItemPrefabPath      = itemPrefabPath;
			_panelBackgroundGameObj = sviewBackgroundObj;
			_strLeftTop             = strLeftTop;
			_strRightBottom         = strRightBottom;
            _TargetPanelGameObj     = PanelGameObj;
            
            _iDragableItemAmount = iDragableItemAmount;
			if( _iDragableItemAmount == 0 )
			{
				_iDragableItemAmount 	= DEFAULT_DRAGABLE_ITEM_AMOUNT;
			}
			
			//~~ ScrollView 最大項目數量
			_iMaxItemAmount = iMaxItemAmount;
			if( _iMaxItemAmount == 0 )
			{
				_iMaxItemAmount		= MAX_ITEM_AMOUNT;
			}
		}
        
        /// <summary>
        /// Auto setup with a prefab name only: the item template is loaded later, in V_Create,
        /// through FindObjectDynamic with strItemPrefabPath.
        /// </summary>
        public ScrollViewUI( ProcBase proc, 
                            GameObject  sviewBackgroundObj,
                            string      scrollViewPrefabName,
                            string 		itemPrefabName,
                            string 		strItemPrefabPath,
                            int 		iDragableItemAmount = 0, 
							int 		iMaxItemAmount      = 0) : base( proc )
		{
			_panelBackgroundGameObj = sviewBackgroundObj;
			_prefabName             = scrollViewPrefabName;
			_itemPrefabName         = itemPrefabName;
			_strItemPrefabPath      = strItemPrefabPath;
			_TargetPanelGameObj     = null;
			_anchor                 = UIAnchor.Side.Center;
			_bUIRoot				= true;
			_pixelPerfect			= false;
			_strLeftTop             = string.Empty;
			_strRightBottom         = string.Empty;
			
			_iDragableItemAmount = iDragableItemAmount;
			if( _iDragableItemAmount == 0 )
			{
				_iDragableItemAmount 	= DEFAULT_DRAGABLE_ITEM_AMOUNT;
			}
			
			//~~ ScrollView 最大項目數量
			_iMaxItemAmount = iMaxItemAmount;
			if( _iMaxItemAmount == 0 )
			{
				_iMaxItemAmount		= MAX_ITEM_AMOUNT;
			}
			_bCreateScrollViewUI_Auto = true;
		}
        
        /// <summary>
        /// Auto setup with the template object itself; because _itemGameObj is already set, both
        /// V_Create and autoInitSetting skip loading it.
        /// </summary>
        public ScrollViewUI( ProcBase proc,
                            GameObject  sviewBackgroundObj,
                            string      scrollViewPrefabName,
                            GameObject  itemPrefab,
                            string 		strItemPrefabPath,
                            int 		iDragableItemAmount = 0, 
							int 		iMaxItemAmount      = 0,
							GameObject targetPanelGameObj = null) : base( proc )
		{
			_panelBackgroundGameObj = sviewBackgroundObj;
			_prefabName             = scrollViewPrefabName;
			_itemGameObj            = itemPrefab;
			_strItemPrefabPath		= strItemPrefabPath;
			_TargetPanelGameObj     = targetPanelGameObj;
			_anchor                 = UIAnchor.Side.Center;
			_bUIRoot				= true;
			_pixelPerfect			= false;
			_strLeftTop             = string.Empty;
			_strRightBottom         = string.Empty;
			
			_iDragableItemAmount = iDragableItemAmount;
			if( _iDragableItemAmount == 0 )
			{
				_iDragableItemAmount 	= DEFAULT_DRAGABLE_ITEM_AMOUNT;
			}
			
			//~~ ScrollView 最大項目數量
			_iMaxItemAmount = iMaxItemAmount;
			if( _iMaxItemAmount == 0 )
			{
				_iMaxItemAmount		= MAX_ITEM_AMOUNT;
			}
			_bCreateScrollViewUI_Auto = true;
		}

        /// <summary>
        /// Depends on a fixed hierarchy. The scroll view root's child 0 is the anchor, and that
        /// anchor's child 0 is the offset (UITable) while its child 1 is the view camera. The
        /// background's children 0 and 1 mark the top-left and bottom-right corners. A missing
        /// child makes GetChild throw.
        /// </summary>
        private void autoInitSetting()
        {
            _scrollViewGameObj = _panelGameObj;
			string str;
            // Fallback load when V_Create found no template; on Android the object is replaced by
            // Resources.Load from "gui_prefabs/<name>".
            if( _itemGameObj == null )
            {
				str = string.Format( "Assets/{0}/gui_prefabs/{1}.prefab", UjApplicationSetting.DefaultNguiPath, _itemPrefabName );
				_itemGameObj = WndBase.FindObjectDynamic( _itemPrefabName, string.Empty );
				if (UjApplicationSetting.isAndroid)
				{
					str = string.Format( "gui_prefabs/{0}", _itemPrefabName );
					_itemGameObj = Resources.Load(str, typeof(GameObject)) as GameObject;
				}
            }
            GameObject viewanchorObj    = _scrollViewGameObj.transform.GetChild( 0 ).gameObject;
            GameObject offsetObj        = viewanchorObj.transform.GetChild( 0 ).gameObject;
            GameObject viewcameraObj    = viewanchorObj.transform.GetChild( 1 ).gameObject;
            GameObject leftTopObj       = _panelBackgroundGameObj.transform.GetChild( 0 ).gameObject;
            GameObject rightBottomObj   = _panelBackgroundGameObj.transform.GetChild( 1 ).gameObject;
            _gobjOffset             = offsetObj;
            // UITable
            _csUITable              = _gobjOffset.GetComponent<UITable>();
            // UIDraggableCamera
            _UIDraggableCamera      = viewcameraObj.GetComponent<UIDraggableCamera>();
            // Camera
            _ViewCamera             = viewcameraObj.GetComponent<Camera>();
            
            // Kept so that UnlockInput can restore exactly this mask after LockInput.
            UICamera csUICamera     = _ViewCamera.GetComponent<UICamera>();
            _cameraEventReceiverMask= csUICamera.eventReceiverMask;
            
            // 1.ScaleBoundle大小根據panelBackGround減去itemobj的大小
            Transform scaleBoundle  = _itemGameObj.transform.FindChild( "$1_ScaleBoundle" );
            if( scaleBoundle != null )
            {
                GameObject scaleBoundleObj = scaleBoundle.gameObject;
                float fScale_X   = 0.0f , fScale_Y   = 0.0f;
                float fScale_XRemind = 0.0f , fScale_YRemind = 0.0f;
                fScale_X    = _panelBackgroundGameObj.transform.localScale.x * 0.5f;
                fScale_Y    = _panelBackgroundGameObj.transform.localScale.y * 0.5f;
                fScale_XRemind    = ( _panelBackgroundGameObj.transform.localScale.x - scaleBoundleObj.transform.localScale.x ) / 2;
                fScale_YRemind    = ( _panelBackgroundGameObj.transform.localScale.y - scaleBoundleObj.transform.localScale.y ) / 2;
                // Down keeps only the horizontal margin, so the first row sits flush with the top
                // edge; Up keeps only the vertical margin instead.
                if( _csUITable.direction == UITable.Direction.Down )
                {
                    fScale_YRemind =  0.0f;
                }
                else if( _csUITable.direction == UITable.Direction.Up )
                {
                    fScale_XRemind = 0.0f;
                }
                //修改offsetObj的坐標讓offsetObj基於panelBackGround左上角
                offsetObj.transform.localPosition   = new Vector3( 
                                                    ( (-fScale_X) + fScale_XRemind ) + 2000.0f, 
                                                    fScale_Y - fScale_YRemind + 2000.0f, 
                                                    0);
                //UIDraggableCamera基於panelBackGround左上角
                viewcameraObj.transform.localPosition    = new Vector3( 2000, 2000, 0 );
            }
            // 2.基於panelBackGround
            _scrollViewGameObj.transform.localPosition = new Vector3( 0, 0, MainBaseBehaviour.procMgr.UICamera.nearClipPlane + viewcameraObj.camera.nearClipPlane - 1 );
            // 3.UIDraggableCamera & UIAnchor
            UIDraggableCamera csDraggableCamera = viewcameraObj.GetComponent<UIDraggableCamera>();
            // The background must carry a UIDragCamera, because the result is used here without a
            // null check.
            _csDragCamera = _panelBackgroundGameObj.GetComponent<UIDragCamera>();
            _csDragCamera.draggableCamera = csDraggableCamera;
            
            // UIAnchor
            _csUIAnchor = viewanchorObj.GetComponent<UIAnchor>();
            _csUIAnchor.uiCamera = MainBaseBehaviour.procMgr.UICamera;
            
            // UIViewport
            _csUIViewPort = viewcameraObj.GetComponent<UIViewport>();
            _csUIViewPort.sourceCamera  = MainBaseBehaviour.procMgr.UICamera;
            _csUIViewPort.topLeft       = leftTopObj.transform;
            _csUIViewPort.bottomRight   = rightBottomObj.transform;
            // Half the vertical span between the two markers: with markers at y 150 and -150 this
            // gives -150, so the camera moves up by 150 to show the top of the list.
            float cameraPosY = (rightBottomObj.transform.localPosition.y - leftTopObj.transform.localPosition.y) / 2;
            viewcameraObj.transform.localPosition = new Vector3(viewcameraObj.transform.localPosition.x, viewcameraObj.transform.localPosition.y -cameraPosY, viewcameraObj.transform.localPosition.z);
            _TopCameraLocalPosition = viewcameraObj.transform.localPosition;
        } // Function(autoInitSetting) End.

        /// <summary>
        /// Creates the dictionaries, resets the standby and lock flags, loads the template by name
        /// and path if none was given, then runs one of the two setup paths.
        /// </summary>
        protected override void V_Create()
        {
            _itemList           = new Dictionary<string, GameObject>();
            _idleItemPool       = new Dictionary<string, List<GameObject>>();
            bUseStandbyList			= true;
            _isLock = false;

			if( _itemGameObj == null )
			{
				_itemGameObj = WndBase.FindObjectDynamic( _itemPrefabName, _strItemPrefabPath );
			}
			
			if( _bCreateScrollViewUI_Auto == false )
			{
				CatchAllObject();
			}
			else
			{
				autoInitSetting();
			}
		}
			
		protected override void V_Destroy()
		{
            // 清除閒置物件
            foreach( KeyValuePair< string, List<GameObject> > idleItem in _idleItemPool )
            {
                List<GameObject> itemList = idleItem.Value;
                foreach( GameObject item in itemList )
                {
                    GameObject.Destroy( item );
                }
                itemList.Clear();
            }

            // 清除外顯物件
            foreach( KeyValuePair<string, GameObject> item in _itemList )
			{
                GameObject.Destroy( item.Value );
			}

		}

        /// <summary>
        /// Visibility changes need no extra work here.
        /// </summary>
        protected override void V_postVisible( bool bVisible )
        {

        }
		
		/// <summary>
		/// Handles no NGUI events itself and returns false for every one.
		/// </summary>
		protected override bool V_OnNguiWndEvent( aNguiEvent e)
		{
			return false;
		}

        /// <summary>
        /// These three setters only store the names; nothing is looked up until CatchAllObject
        /// runs.
        /// </summary>
        public void SetAnchorName( string str )
        {
            _strAnchorName = str;
        }

        public void SetOffsetName( string str )
        {
            _strOffsetName = str;
        }

        public void SetCameraName( string str )
        {
            _strCameraName = str;
        }

        /// <summary>
        /// Fills each reference only while it is still null, so calling this again keeps earlier
        /// results. The camera object, the background's UIDragCamera and the corner objects are
        /// looked up on every call. The corners are applied only when both are found, and the event
        /// panel is set only on children that are already under the offset.
        /// </summary>
        public void CatchAllObject()
        {
            GameObject	_uiAnchorObj		= null;

            if ( _csUIAnchor == null )
            {
                _uiAnchorObj = GameObject.Find( _strAnchorName );
				if( _uiAnchorObj )
				{
	                _csUIAnchor = _uiAnchorObj.GetComponent<UIAnchor>();

	                if ( _csUIAnchor )
	                {
						// The anchor is tied to the main UI camera so that it positions itself in
						// that camera's screen space.
						SetAnchorCamera( MainBaseBehaviour.procMgr.UICamera );
	                }
				}
            }

            if ( _gobjOffset == null )
            {
                _gobjOffset     = GameObject.Find( _strOffsetName );
            }

            // The table is read only from the offset object, so a missing offset also leaves
            // reposition() without effect.
            if ( _gobjOffset && _csUITable == null )
            {
                _csUITable      = _gobjOffset.GetComponent<UITable>();
            }
            
            GameObject _viewCameraObj = GameObject.Find( _strCameraName );

            if ( _viewCameraObj )
            {

                if ( _ViewCamera == null )
                {
                    _ViewCamera    = _viewCameraObj.GetComponent<Camera>();
                }

                if ( _csUIViewPort == null && _ViewCamera )
                {
                    _csUIViewPort  = _viewCameraObj.GetComponent<UIViewport>();
                }

                if ( _UIDraggableCamera == null )
                {
                    _UIDraggableCamera = _viewCameraObj.GetComponent<UIDraggableCamera>();
                }
            }
            // Needs _panelBackgroundGameObj to be set; it is dereferenced here without a check.
            _csDragCamera = _panelBackgroundGameObj.GetComponent<UIDragCamera>();
            if(_csDragCamera)
            {
                _csDragCamera.draggableCamera = GetUIDraggableCamera();
            }
            GameObject leftTopObj       = GameObject.Find(_strLeftTop);
            GameObject rightBottomObj   = GameObject.Find(_strRightBottom);
            if(leftTopObj && rightBottomObj)
            {
                SetViewport( MainBaseBehaviour.procMgr.UICamera, leftTopObj, rightBottomObj );
            }
            if(_TargetPanelGameObj)
            {
                SetListenEventPanel(_TargetPanelGameObj);
            }
         }

		/// <summary>
		/// Does nothing until the anchor has been resolved by CatchAllObject.
		/// </summary>
		public void SetAnchorCamera( Camera camera )
		{
			if( _csUIAnchor == null )
			{
				return;
			}
			_csUIAnchor.uiCamera        = camera;
		}

        /// <summary>
        /// A null argument leaves that part of the viewport as it was, and the call does nothing at
        /// all without a UIViewport.
        /// </summary>
        public void SetViewport( Camera camera, GameObject gobjTopleft, GameObject gobjBottomRight )
        {
            if( _csUIViewPort == null )
            {
                return;
            }
			if( camera )
			{
				_csUIViewPort.sourceCamera  = camera;
			}

			if( gobjTopleft )
			{
				_csUIViewPort.topLeft       = gobjTopleft.transform;
			}

			if( gobjBottomRight )
			{				
				_csUIViewPort.bottomRight   = gobjBottomRight.transform;
			}
        }

        public UIDraggableCamera GetUIDraggableCamera()
        {
            return _UIDraggableCamera;
        }

		/// <summary>
		/// Converts the int key to text, so 5 and "5" refer to the same entry.
		/// </summary>
		public GameObject addItem_LayoutByUser( int key, bool repositionNow = false )
		{
			return addItem_LayoutByUser( key.ToString(), repositionNow );
		}
		
        /// <summary>
        /// The checks run in this order: template present, below the cap, key not yet used. After
        /// that, an object is taken from the pool or instantiated, registered, parented under the
        /// offset, numbered, and its drag state is set from the new item count.
        /// </summary>
        public GameObject addItem_LayoutByUser( string key, bool repositionNow = false )
        {
            GameObject  		newObject     	= null;
            UIDragCamera		csDragCamera	= null;
			
            if( _itemGameObj == null )
            {
                return null;
            }

            if ( _itemList.Count >= _iMaxItemAmount )
            {
                Debug.LogError("ScrollViewUI.addItem() error : item is too much!");
                return null;
            }

            if( _itemList.ContainsKey( key ) == true )
            {
                Debug.LogError("ScrollViewUI.addItem() error : key already inUse!");
                return null;
            }

            // 先嘗試從閒置物品取出
            List<GameObject> targetItemPool = GetStandbyItemList( _itemGameObj.name );
            if( targetItemPool.Count > 0 )
            {
                // Takes the most recently pooled object.
                newObject = targetItemPool[ targetItemPool.Count - 1 ];
                targetItemPool.Remove( newObject );
                newObject.SetActive ( true );
            }
            else
            {
                newObject = GameObject.Instantiate( _itemGameObj ) as GameObject;
                // KeyDataScript only carries data here; because it is added disabled, Unity calls
                // no update methods on it.
                newObject.AddComponent<KeyDataScript>();
                newObject.GetComponent<KeyDataScript>().enabled = false;
            }

            _itemList.Add( key, newObject );

            // Only new objects lack this component, so a pooled object keeps the pool key it was
            // given when first created.
            if( newObject.GetComponent<StringDataScript>()  == null )
            {
                newObject.AddComponent<StringDataScript>();
                newObject.GetComponent<StringDataScript>().enabled = false;
                StringDataScript csStrDataScript = newObject.GetComponent<StringDataScript>();
                csStrDataScript.key = _itemGameObj.name;
            }
            
            if( newObject == null )
            {
                return null;
            }
            
            if( _gobjOffset == null )
            {
                return null;
            }
            
            if( _csUITable == null )
            {
                return null;
            }


			csDragCamera = newObject.GetComponent<UIDragCamera>();
			
            // After parenting, the offset's own local scale, position and rotation are copied onto
            // the child as its local values.
            newObject.transform.parent = _gobjOffset.transform;
            newObject.transform.localScale = _gobjOffset.transform.localScale;
            newObject.transform.localPosition = _gobjOffset.transform.localPosition;
            newObject.transform.localRotation = _gobjOffset.transform.localRotation;

            if(bAutoRename)
            {
                // For example, a template named "Row" with the counter at 111 gives "Row111".
                newObject.name = _itemGameObj.name + nItemCount;
            }
            

            KeyDataScript csKeyData = newObject.GetComponent<KeyDataScript>();
            if(csKeyData)
            {
                // A key that is not a number leaves the int key at 0 (TryParse yields 0 on
                // failure); stringKey always holds the text.
                int.TryParse( key, out csKeyData.key );
                csKeyData.stringKey = key;
            }

            // The number is captured before the increment, so the first item's label reads "111".
            string strCount = string.Empty + nItemCount;
            nItemCount++;
            nItemStrCountIndex++;
            
			if( csDragCamera )
			{
				csDragCamera.draggableCamera = _UIDraggableCamera;
			}
			
            // Count already includes the new item. With a threshold of 10, items 1 to 9 have drag
            // turned off, the 10th turns it on for every item and the background, and from the
            // 11th on only the new item needs it turned on.
            if ( _itemList.Count < _iDragableItemAmount )
            {
				if( csDragCamera )
				{
					csDragCamera.enabled = false;
				}
                if( _csDragCamera )
                {
                    _csDragCamera.enabled = false;
                }
            }
            else if ( _itemList.Count == _iDragableItemAmount )
            {
                foreach( KeyValuePair<string, GameObject> _item in _itemList )
                {
                    csDragCamera = _item.Value.GetComponent<UIDragCamera>();

                    if ( csDragCamera )
                    {
                        csDragCamera.enabled = true;
                    }
                }
                
                if( _csDragCamera )
                {
                    _csDragCamera.enabled = true;
                }
            }
            else if ( _itemList.Count > _iDragableItemAmount )
            {
				if( csDragCamera )
				{
					csDragCamera.enabled = true;
				}
                if( _csDragCamera )
                {
                    _csDragCamera.enabled = true;
                }
            }

            // Left optional so that callers adding many items can reposition once at the end.
            if(repositionNow)
            {
                reposition();
            }
            // GetComponentInChildren also checks the object itself and takes the first UILabel it
            // finds.
            UILabel label = newObject.GetComponentInChildren<UILabel>();
            if(label)
            {
                label.text = strCount;
            }
            
            return newObject;
        } // Function(addItem_LayoutByUser) End.
        
        /// <summary>
        /// Checks neither the item cap nor key clashes (addItemWithKey does both first);
        /// Dictionary.Add throws on a duplicate key, and _gobjOffset must already be set.
        /// </summary>
        public GameObject addItemToOffset( GameObject newObject, string key, bool repositionNow = false)
        {
            UIDragCamera		csDragCamera = null;
            newObject.SetActive ( true );

            if( newObject.GetComponent<KeyDataScript>()  == null )
            {
                newObject.AddComponent<KeyDataScript>();
                newObject.GetComponent<KeyDataScript>().enabled = false;
            }

            // The object is added to _itemList before the drag toggle below, because that toggle
            // reads the updated count.
            _itemList.Add( key, newObject );
            
            if( newObject.GetComponent<StringDataScript>()  == null )
            {
                newObject.AddComponent<StringDataScript>();
                newObject.GetComponent<StringDataScript>().enabled = false;
                StringDataScript csStrDataScript = newObject.GetComponent<StringDataScript>();
                // Stores the name before the counter is appended, so that removeItem can restore
                // it and use it as the pool key.
                csStrDataScript.key = newObject.name;
            }

            newObject.transform.parent          = _gobjOffset.transform;
            newObject.transform.localScale      = _gobjOffset.transform.localScale;
            newObject.transform.localPosition   = _gobjOffset.transform.localPosition;
            newObject.transform.localRotation   = _gobjOffset.transform.localRotation;

            if(bAutoRename)
            {
                // removeItem resets the name to the pool key, so a reused object gets exactly one
                // numeric suffix rather than a growing one.
                newObject.name	= newObject.name + nItemCount;
            }
            nItemCount++;
            
            csDragCamera = newObject.GetComponent<UIDragCamera>();
            if(csDragCamera)
            {
                csDragCamera.draggableCamera = _UIDraggableCamera;
            }
            
            KeyDataScript csKeyData = newObject.GetComponent<KeyDataScript>();
            
            // KeyDataScript is certain to be present here because of the check at the top of this
            // method.
            csKeyData.stringKey = key;
            int.TryParse( key, out csKeyData.key );

            if ( _itemList.Count < _iDragableItemAmount )
            {
                if( csDragCamera )
                {
                    csDragCamera.enabled = false;
                }

                if( _csDragCamera )
                {
                    _csDragCamera.enabled = false;
                }

                // The offset object may carry its own UIDragCamera; it follows the same on and off
                // rule as the items and the background.
                UIDragCamera outmostDrag = newObject.transform.parent.GetComponent<UIDragCamera>();
                if(outmostDrag != null)
                {
                    outmostDrag.enabled = false;
                }
            }
            else if ( _itemList.Count == _iDragableItemAmount )
            {
                foreach( KeyValuePair<string, GameObject> _item in _itemList )
                {
                    csDragCamera = _item.Value.GetComponent<UIDragCamera>();
                    if( csDragCamera )
                    {
                        csDragCamera.enabled = true;
                    }
                }

                if( _csDragCamera )
                {
                    _csDragCamera.enabled = true;
                }

                UIDragCamera outmostDrag = newObject.transform.parent.GetComponent<UIDragCamera>();
                if(outmostDrag != null)
                {
                    outmostDrag.enabled = true;
                }
            }
            else if ( _itemList.Count > _iDragableItemAmount )
            {
                if( csDragCamera )
                {
                    csDragCamera.enabled = true;
                }
                if( _csDragCamera )
                {
                    _csDragCamera.enabled = true;
                }
                UIDragCamera outmostDrag = newObject.transform.parent.GetComponent<UIDragCamera>();
                if(outmostDrag != null)
                {
                    outmostDrag.enabled = true;
                }
            }
            // New items get the panel that was set at construction, not the one last passed to
            // SetListenEventPanel.
            if(_TargetPanelGameObj)
            {
                UjAddon_ForwardEvents csForward =null;
                csForward = newObject.GetComponent<UjAddon_ForwardEvents>();
                if(csForward != null)
                {
                    csForward.panelGameobj = _TargetPanelGameObj;
                }
            }
            
            if(repositionNow)
            {
                reposition();
            }
            
            return newObject;
        }
		
		public GameObject addItemWithKey( GameObject baseObj, int key, bool repositionNow = false )
		{
			return addItemWithKey( baseObj, key.ToString(), repositionNow );
		}
		
		/// <summary>
		/// Takes an object from the pool named after baseObj, or instantiates a new one, then hands
		/// it to addItemToOffset, which activates, registers and places it.
		/// </summary>
		public GameObject addItemWithKey( GameObject baseObj, string key, bool repositionNow = false )
		{
			if ( _itemList.Count >= _iMaxItemAmount )
			{
				Debug.LogError("ScrollViewUI.addItem() error : item is too much!");
				return null;
			}

			if( _itemList.ContainsKey( key ) == true )
			{
				Debug.LogError("ScrollViewUI.addItem() error : key already inUse!");
				return null;
			}

            // 先嘗試從閒置物品取出
            List<GameObject> targetItemPool = GetStandbyItemList( baseObj.name );
            GameObject newObject = null;
            if( targetItemPool.Count > 0 )
            {
                newObject = targetItemPool[ targetItemPool.Count - 1 ];
                targetItemPool.Remove( newObject );
            }
            else
            {
                newObject = GameObject.Instantiate( baseObj ) as GameObject;
            }
            
            // Removes the ProcBase.CLONE_STR suffix when present, so the name stored as the pool
            // key carries no suffix.
            if( newObject.name.EndsWith( ProcBase.CLONE_STR ) )
            {
                newObject.name = newObject.name.Substring( 0 , newObject.name.Length - ProcBase.CLONE_STR.Length );        
            }
            return addItemToOffset( newObject, key, repositionNow );
		}
		      
		/// <summary>
		/// Same as above, using the template set at construction or in V_Create.
		/// </summary>
		public GameObject addItemWithKey( int key, bool repositionNow = false )
		{
			return addItemWithKey( _itemGameObj, key, repositionNow );
		}

		public void removeItem( GameObject obj, int key )
		{
			removeItem( obj, key.ToString() );
		}
		
        /// <summary>
        /// If the key is missing, an error is logged but the object is still pooled, detached and
        /// deactivated. The pool key comes from StringDataScript, which every add path attaches.
        /// </summary>
        public void removeItem( GameObject obj, string key )
        {
            UIDragCamera		csDragCamera = null;

            if( _itemList.Remove( key ) == false )
            {
                Debug.LogError("ScrollViewUI.addItem() error : no this Item");
            }

            // The name is reset to the pool key so that the next add appends a fresh counter to
            // it.
            if( bUseStandbyList )
            {
                string objName = obj.GetComponent<StringDataScript>().key;
                List<GameObject> targetItemPool = GetStandbyItemList( objName );
                obj.name = objName;
                targetItemPool.Add( obj );
            }

            obj.transform.parent = null;
            obj.SetActive ( false );

            // Reacts only when the remaining count is below the threshold: with a threshold of 10,
            // going from 10 to 9 items turns off drag on every remaining item and on the
            // background.
            if ( _itemList.Count < _iDragableItemAmount )
            {
                foreach( KeyValuePair<string, GameObject> _item in _itemList )
                {
                    csDragCamera = _item.Value.GetComponent<UIDragCamera>();
                    if( csDragCamera )
                    {
                        csDragCamera.enabled = false;
                    }
                    if( _csDragCamera )
                    {
                        _csDragCamera.enabled = false;
                    }
                }
            }
        } // Function(removeItem) End.

        /// <summary> 取得對應閒置物件清單
        /// </summary>
        /// <param name="objName"> 閒置物件在物件池的key值 </param>
        /// <returns> 物件池中對應key的閒置物件清單 </returns>
        private List<GameObject> GetStandbyItemList( string objName )
        {
            List<GameObject> targetItemPool = null;
            if( _idleItemPool.ContainsKey( objName ) == false )
            {
                targetItemPool = new List<GameObject>();
                _idleItemPool[ objName ] = targetItemPool;
            }
            else
            {
                targetItemPool = _idleItemPool[ objName ];
            }
            
            return targetItemPool;
        }
        
        /// <summary>
        /// Returns null for an unknown key instead of throwing.
        /// </summary>
        public GameObject getItem( string key )
        {
            if( _itemList.ContainsKey( key ) == false )
            {
                return null;
            }
            
            GameObject ret = _itemList[ key ];
            
            return ret;
        }
        
        /// <summary>
        /// Works from a copy because removeItem changes _itemList, and changing a Dictionary while
        /// enumerating it throws.
        /// </summary>
        public void removeAll()
        {
            Dictionary<string, GameObject> itemList = new Dictionary<string, GameObject>();
            foreach( KeyValuePair<string, GameObject> _item in _itemList )
            {
                itemList.Add(_item.Key, _item.Value);
            }

            foreach( KeyValuePair<string, GameObject> _item in itemList )
            {
                removeItem( _item.Value, _item.Key );
            }
        }
        
        /// <summary>
        /// Does nothing when no UITable was found.
        /// </summary>
        public void reposition()
        {
            if( _csUITable != null )
            {
                _csUITable.Reposition();
            }
        }

        /// <summary>
        /// Drops both corner references and sets orthographicSize to 1; it needs _ViewCamera
        /// whenever a viewport exists.
        /// </summary>
        public void ReSizeCamera()
        {
            if( _csUIViewPort == null )
            {
                return;
            }

            _csUIViewPort.topLeft     = null;
            _csUIViewPort.bottomRight = null;
            _ViewCamera.orthographicSize = 1.0f;
        }

        /// <summary>
        /// Only reaches the children that are under the offset right now, and only those carrying
        /// UjAddon_ForwardEvents.
        /// </summary>
        public void SetListenEventPanel( GameObject panel )
        {
            if( panel == null )
            {
                return;
            }
            
            if( _gobjOffset == null )
            {
                return ;
            }
            
            int count = _gobjOffset.transform.childCount;
            GameObject thisObj = null;
            Transform  child   = null;
            UjAddon_ForwardEvents csForward =null;
            for( int i = 0; i < count; i ++ )
            {
                child = _gobjOffset.transform.GetChild( i );
                if( child == null )
                {
                    continue ;
                }
                thisObj = child.gameObject;
                if( thisObj == null )
                {
                    continue ;
                }
                csForward = thisObj.GetComponent<UjAddon_ForwardEvents>();
                if( csForward == null )
                {
                    continue ;
                }
                csForward.panelGameobj = panel;
            }
        }
        /// <summary>
        /// Overrides the position that autoInitSetting calculated and resets z to 0.
        /// </summary>
        public void SetInitOffsetXY( float fX, float fY )
        {
            _gobjOffset.transform.localPosition = new Vector3( fX, fY, 0 );
        }
        
        public GameObject getOffset()
        {
            return _gobjOffset;
        }

        /// <summary>
        /// A mask of 0 stops the view camera's UICamera from receiving events on any layer until
        /// UnlockInput runs.
        /// </summary>
        public void LockInput()
        {
            UICamera csUICamera     = _ViewCamera.GetComponent<UICamera>();
            csUICamera.eventReceiverMask = 0;
            _isLock	= true;
        }
        /// <summary>
        /// Restores the mask captured during setup; on the named-lookup path that is still the
        /// initial -1.
        /// </summary>
        public void UnlockInput()
        {
            UICamera csUICamera     = _ViewCamera.GetComponent<UICamera>();
            csUICamera.eventReceiverMask = _cameraEventReceiverMask;
            _isLock	= false;
        }

        public int GetListCount()
        {
            return _itemList.Count;
        }

        /// <summary>
        /// removeAll first moves every visible item to the idle pools (when bUseStandbyList is
        /// true). Every pooled object is then destroyed, the pool lists are emptied, and numbering
        /// starts again.
        /// </summary>
        public void DestroyItem()
        {
            removeAll();
            foreach( KeyValuePair<string, GameObject> _item in _itemList )
            {
                _item.Value.transform.parent =null;
                GameObject.Destroy( _item.Value );
            }

            // 清除閒置物件
            foreach( KeyValuePair< string, List<GameObject> > idleItem in _idleItemPool )
            {
                List<GameObject> itemList = idleItem.Value;
                foreach( GameObject item in itemList )
                {
                    GameObject.Destroy( item );
                }
                itemList.Clear();
            }
            // Reset so that the next item is numbered 111 again.
            nItemCount = 111;
            _itemList.Clear();
        }
    } // class ScrollViewUI End.
} // namespace EldaTor End.
