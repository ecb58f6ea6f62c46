/*
 * Turns an invisible UI graphic into a button or an on-screen joystick that reports clicks,
 * presses, long presses, drags and a per-frame axis through UnityEvents. Start picks a ModeBase
 * subclass from Mode, gives it the inspector's RectTransforms and radii, hides the images that
 * mode does not use, and calls Reset, which also enables the control. The EventSystem pointer
 * callbacks fire the matching events and pass down and up on to that controller. Update runs the
 * hold timer and, during a drag, asks the controller for axis and strength each frame from the
 * last stored drag event. Start has to run before pointer input arrives, because the handlers use
 * the controller it creates.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using Assets.Target.Common.Controllers.UI;
using Assets.Target.Common.Controllers.UI.AdvancedButtonMode;

namespace Assets.Target.Common.Controllers.UI
{
    /// <summary>
    /// A concrete non-generic subclass, so Unity can serialize the event and show it in the
    /// inspector.
    /// </summary>
    public class AdvancedButtonEvent : UnityEngine.Events.UnityEvent
    {
    }


    /// <summary>
    /// The generic forms are used closed over Vector2, and over Vector2 and float, by the drag and
    /// axis events below.
    /// </summary>
    public class AdvancedButtonEvent<T0> : UnityEngine.Events.UnityEvent<T0>
    {
    }

    public class AdvancedButtonEvent<T0, T1> : UnityEngine.Events.UnityEvent<T0, T1>
    {
    }

    /// <summary>
    /// Derives from MaskableGraphic so it can be an EventSystem raycast target while drawing
    /// nothing; IsEnable uses the required CanvasGroup to block raycasts.
    /// </summary>
    [RequireComponent(typeof(CanvasGroup))]
    public class AdvancedButton : MaskableGraphic, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        /// <summary>
        /// Read only once, in Start; changing it afterwards does not swap the controller.
        /// </summary>
        public enum ButtonMode
        {
            Button,             // 普通按钮
            FixedJoystick,     // 摇杆固定（摇杆不能超过背景）
            FollowJoystick      // 以按下位置为中心，背景跟着手指移动
        }

        #region 基础数据
        public ButtonMode Mode;             // 按钮模式
        private CanvasGroup mCanvasGroup;   // canvas group
        private ModeBase mModeController;   // 实际的逻辑控制器

        /// <summary>
        /// Turns off legacy mesh generation so the VertexHelper overload of OnPopulateMesh below is
        /// the one called.
        /// </summary>
        public AdvancedButton()
        {
            //使用新的OnPopulateMesh  
            this.useLegacyMeshGeneration = false;
        }

        /// <summary>
        /// 回调生成图形
        /// </summary>
        /// <param name="toFill"></param>
        protected override void OnPopulateMesh(VertexHelper toFill)
        {
            // 不绘制任何顶点
            toFill.Clear();
        }

        /// <summary>
        /// Returns the controller's flag, so it is false until Start has run Reset, and it stays
        /// false if Reset logged an error. Setting it before Start does nothing because the
        /// controller and the CanvasGroup are still unassigned. After Start it switches the mode's
        /// images and sets the CanvasGroup's interactable and blocksRaycasts together.
        /// </summary>
        public bool IsEnable
        {
            get
            {
                if (mModeController != null)
                {
                    return mModeController.IsEnable;
                }
                return false;
            }
            set
            {
                if (mModeController != null)
                {
                    mModeController.IsEnable = value;
                }
                if (mCanvasGroup != null)
                {
                    mCanvasGroup.interactable = value;
                    mCanvasGroup.blocksRaycasts = value;
                }
            }
        }


        #endregion

        #region 包含的事件

        /// <summary>
        /// FormerlySerializedAs loads data saved under the name OnClickEvent into this field; the
        /// other event fields follow the same pattern.
        /// </summary>
        [FormerlySerializedAs("OnClickEvent")]
        [SerializeField]
        private AdvancedButtonEvent mOnClickEvent = new AdvancedButtonEvent();             // OnClickEvent

        [FormerlySerializedAs("OnPointerDownEvent")]
        [SerializeField]
        private AdvancedButtonEvent mOnPointerDownEvent = new AdvancedButtonEvent();       // OnPointerDownEvent

        [FormerlySerializedAs("OnPointerUpEvent")]
        [SerializeField]
        private AdvancedButtonEvent mOnPointerUpEvent = new AdvancedButtonEvent();         // OnPointerUpEvent

        public AdvancedButtonEvent OnClickEvent
        {
            get { return mOnClickEvent; }
            set { mOnClickEvent = value; }
        }

        public AdvancedButtonEvent OnPointerDownEvent
        {
            get { return mOnPointerDownEvent; }
            set { mOnPointerDownEvent = value; }
        }

        public AdvancedButtonEvent OnPointerUpEvent
        {
            get { return mOnPointerUpEvent; }
            set { mOnPointerUpEvent = value; }
        }

        #endregion

        #region 压住事件

        /// <summary>
        /// Seconds a press must be held before OnPressEvent fires. With PressOnce it fires once per
        /// press; otherwise it fires again every PressInterval while the press is held.
        /// </summary>
        public float PressInterval = 0.2f;
        public bool PressOnce = true;

        /// <summary>
        /// mIsPress is set on pointer down and cleared on pointer up, or after the single fire when
        /// PressOnce is set; mPressTimer counts seconds since the press began or since the last
        /// fire.
        /// </summary>
        private bool mIsPress;
        private float mPressTimer;

        [FormerlySerializedAs("OnPressEvent")]
        [SerializeField]
        private AdvancedButtonEvent mOnPressEvent = new AdvancedButtonEvent();         // OnPressEvent

        public AdvancedButtonEvent OnPressEvent
        {
            get { return mOnPressEvent; }
            set { mOnPressEvent = value; }
        }


        #endregion

        #region 拖拽事件
        [FormerlySerializedAs("OnBeginDragEvent")]
        [SerializeField]
        private AdvancedButtonEvent<Vector2> mOnBeginDragEvent = new AdvancedButtonEvent<Vector2>();         // OnBeginDragEvent

        [FormerlySerializedAs("OnEndDragEvent")]
        [SerializeField]
        private AdvancedButtonEvent<Vector2> mOnEndDragEvent = new AdvancedButtonEvent<Vector2>();           // OnEndDragEvent

        [FormerlySerializedAs("OnDragEvent")]
        [SerializeField]
        private AdvancedButtonEvent<Vector2> mOnDragEvent = new AdvancedButtonEvent<Vector2>();         // OnDragEvent

        [FormerlySerializedAs("OnAxisEvent")]
        [SerializeField]
        private AdvancedButtonEvent<Vector2, float> mOnAxisEvent = new AdvancedButtonEvent<Vector2, float>();         // OnAxisEvent

        public AdvancedButtonEvent<Vector2> OnBeginDragEvent
        {
            get { return mOnBeginDragEvent; }
            set { mOnBeginDragEvent = value; }
        }

        public AdvancedButtonEvent<Vector2> OnEndDragEvent
        {
            get { return mOnEndDragEvent; }
            set { mOnEndDragEvent = value; }
        }

        public AdvancedButtonEvent<Vector2> OnDragEvent
        {
            get { return mOnDragEvent; }
            set { mOnDragEvent = value; }
        }

        public AdvancedButtonEvent<Vector2, float> OnAxisEvent
        {
            get { return mOnAxisEvent; }
            set { mOnAxisEvent = value; }
        }


        
        #endregion

        #region UnityMethod
        /// <summary>
        /// Copied into the controller once, in Start, so later edits do not reach a running
        /// control.
        /// </summary>
        public float CoreRadius;        // 中间部分区域
        public float RangeRadius;     // 活动范围
        public RectTransform ParentRT;  // 坐标换算基于RT

        /// <summary>
        /// Used only by FollowJoystick, as the rest position of its images.
        /// </summary>
        public Vector2 OrginalUiPosition;   // 摇杆原始位置
        public RectTransform BgEnableRT;    // 可用时的背景图
        public RectTransform BgDisableRT;   // 不可用时的背景图
        public RectTransform BgHaloRT;      // 按下时的光环
        public RectTransform DragInsideRT;  // 范围内的摇杆
        public RectTransform DragOutsideRT; // 范围外的摇杆


        protected override void Start()
        {
            base.Start();

            mCanvasGroup = GetComponent<CanvasGroup>();

            // 初始化模式
            switch (Mode)
            {
                // Button mode never moves the knob images, so it hides them.
                case ButtonMode.Button:
                    {
                        AdvancedButtonMode.Button mode = new AdvancedButtonMode.Button();
                        mode.BgEnableRT = BgEnableRT;
                        mode.BgDisableRT = BgDisableRT;
                        mode.BgHaloRT = BgHaloRT;
                        mModeController = mode;

                        // button不需要
                        if (DragInsideRT != null)
                        {
                            DragInsideRT.gameObject.SetActive(false);
                        }

                        if (DragOutsideRT != null)
                        {
                            DragOutsideRT.gameObject.SetActive(false);
                        }
                    }
                    break;
                // FixedJoystick uses the background and the knobs; the disabled background and the
                // halo are hidden.
                case ButtonMode.FixedJoystick:
                    {
                        AdvancedButtonMode.FixedJoystick mode = new AdvancedButtonMode.FixedJoystick();
                        mode.BgEnableRT = BgEnableRT;
                        mode.DragInsideRT = DragInsideRT;
                        mode.DragOutsideRT = DragOutsideRT;
                        mModeController = mode;

                        // 光环不需要
                        if (BgDisableRT != null)
                        {
                            BgDisableRT.gameObject.SetActive(false);
                        }

                        if (BgHaloRT != null)
                        {
                            BgHaloRT.gameObject.SetActive(false);
                        }
                    }
                    break;
                // FollowJoystick hides only the halo; BgDisableRT is left as it is.
                case ButtonMode.FollowJoystick:
                    {
                        AdvancedButtonMode.FollowJoystick mode = new AdvancedButtonMode.FollowJoystick();
                        mode.OrginalUiPosition = OrginalUiPosition;
                        mode.BgEnableRT = BgEnableRT;
                        mode.DragInsideRT = DragInsideRT;
                        mode.DragOutsideRT = DragOutsideRT;
                        mModeController = mode;

                        // 光环不需要
                        if (BgHaloRT != null)
                        {
                            BgHaloRT.gameObject.SetActive(false);
                        }
                    }
                    break;
            }
            // Reset must run after each mode's RectTransforms are assigned, because it checks them
            // and then sets IsEnable, which shows and places them.
            mModeController.CoreRadius = CoreRadius;
            mModeController.RangeRadius = RangeRadius;
            mModeController.ParentRT = ParentRT;
            mModeController.Canvas = this.canvas;
            mModeController.Reset();
        }

        /// <summary>
        /// Both run per frame rather than per pointer event, so a joystick held still keeps sending
        /// OnAxisEvent.
        /// </summary>
        private void Update()
        {
            onPressUpdate();
            onAxisEventUpdate();
        }
        #endregion


        /// <summary>
        /// Gate for down, click, begin drag and drag: the component must be active, the pointer
        /// must be the left button, and IsEnable must be true.
        /// </summary>
        private bool checkLimit(PointerEventData eventData)
        {
            // 开关
            if (!this.IsActive())
                return false;

            if (eventData.button != PointerEventData.InputButton.Left)
                return false;

            if (!this.IsEnable)
                return false;

            return true;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (!this.checkLimit(eventData))
            {
                return;
            }
            // Adds a marker for this click to Unity's UI profiler before the listeners run.
            UnityEngine.UISystemProfilerApi.AddMarker("AdvancedButton.onClick", this);
            OnClickEvent.Invoke();
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (!this.checkLimit(eventData))
            {
                return;
            }
            // The timer restarts on every down, so OnPressEvent needs one unbroken hold of
            // PressInterval.
            OnPointerDownEvent.Invoke();
            mIsPress = true;
            mPressTimer = 0f;
            mModeController.OnPointerDown(eventData);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            // A release counts on a disabled control too, so a press begun while enabled ends.
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            // Clearing mIsPress stops onPressUpdate, so a release before PressInterval fires no
            // OnPressEvent.
            OnPointerUpEvent.Invoke();
            mIsPress = false;
            mModeController.OnPointerUp();
        }

        private void onPressUpdate()
        {
            if (!mIsPress)
                return;

            // With PressInterval 0.2 and 0.05 s frames, the event fires on about the fourth frame.
            // The timer then restarts at zero, dropping any overshoot, so repeats with PressOnce
            // false come slightly slower than the interval.
            mPressTimer += Time.deltaTime;
            if (mPressTimer >= PressInterval)
            {
                mPressTimer = 0;
                OnPressEvent.Invoke();
                if (PressOnce)
                {
                    mIsPress = false;
                }
            }
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            if (!this.checkLimit(eventData))
            {
                return;
            }
            // This only starts axis polling; the controller is not asked for an axis until Update
            // has a stored drag event.
            OnBeginDragEvent.Invoke(eventData.position);
            mAxisEventOnOff = true;
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            // Like a release, the end of a drag counts on a disabled control too.
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            OnEndDragEvent.Invoke(eventData.position);
            // Stops axis polling; the stored drag event is kept but is no longer read.
            mAxisEventOnOff = false;
        }

        /// <summary>
        /// mOnDragEventData holds the latest drag event, which Update reads again on every frame
        /// while mAxisEventOnOff is true.
        /// </summary>
        private bool mAxisEventOnOff;
        private PointerEventData mOnDragEventData;
        public void OnDrag(PointerEventData eventData)
        {
            if (!this.checkLimit(eventData))
            {
                return;
            }
            OnDragEvent.Invoke(eventData.position);
            mOnDragEventData = eventData;
        }

        /// <summary>
        /// The controller moves its knob images and returns axis and strength. OnAxisEvent fires
        /// only when it returns true, which in the shared calculation means the pointer is past
        /// CoreRadius.
        /// </summary>
        private void onAxisEventUpdate()
        {
            if (!mAxisEventOnOff)
                return;

            if (mOnDragEventData == null)
                return;

            Vector2 axis;
            float strength;
            if (mModeController.OnDrag(mOnDragEventData, out axis, out strength))
            {
                OnAxisEvent.Invoke(axis, strength);
            }
        }
    }
}
