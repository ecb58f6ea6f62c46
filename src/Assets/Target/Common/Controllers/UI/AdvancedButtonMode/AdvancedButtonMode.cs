/*
 * Holds the per-mode logic behind AdvancedButton: each controller shows, hides and moves the
 * RectTransforms it was given and turns a pointer position into a direction and a strength.
 * ModeBase converts screen points into ParentRT's local space and does the shared radius maths.
 * Button only toggles a halo; FixedJoystick moves a knob around a background that stays in place;
 * FollowJoystick puts the background where the finger lands and, while dragging, pulls it along
 * behind the finger. AdvancedButton sets the radii, ParentRT and Canvas and then calls Reset.
 * OnDrag is called from AdvancedButton's Update and from each joystick's own OnPointerDown.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Assets.Target.Common.Controllers.UI.AdvancedButtonMode
{
    public abstract class ModeBase
    {
        public float CoreRadius;      // 中间部分区域
        public float RangeRadius;       // 活动范围
        public RectTransform ParentRT;// 坐标换算基于RT
        public Canvas Canvas;

        /// <summary>
        /// Starts false, and only the IsEnable setter called from Reset turns it on, so a mode
        /// whose Reset logs an error stays disabled.
        /// </summary>
        protected bool mIsEnable = false;
        //设置和获取按钮是否可用
        public virtual bool IsEnable
        {
            get { return mIsEnable; }
            set { mIsEnable = value; }
        }

        /// <summary>
        /// Each subclass checks its required images here; if any is missing it logs the error and
        /// returns without enabling itself.
        /// </summary>
        public abstract void Reset();

        #region 手指交互事件
        public virtual void OnPointerDown(PointerEventData eventData)
        {

        }

        public virtual void OnPointerUp()
        {

        }
        #endregion
        /// <summary>
        /// The default reports no axis; all three subclasses override it.
        /// </summary>
        public virtual bool OnDrag(PointerEventData eventData, out Vector2 axis, out float strength)
        {
            axis = Vector2.zero;
            strength = 0;
            return false;
        }

        #region 计算辅助
        /// <summary>
        /// Converts a screen point into ParentRT's local coordinates, using the canvas's
        /// worldCamera as the event camera.
        /// </summary>
        protected Vector2 screenPosition2UIPosition(Vector2 screenPosition)
        {
            Vector2 position;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(ParentRT, screenPosition, Canvas.worldCamera, out position);

            return position;
        }

        /// <summary>
        /// Always fills in axis, strength and the clamped knob position, and returns whether the
        /// pointer is past CoreRadius. Example with origin (0,0), RangeRadius 100 and CoreRadius
        /// 20: a pointer at (30,40) is 50 away, giving axis (0.6,0.8), knob (30,40), strength 0.5
        /// and true. A pointer at (300,400) gives the same axis, a knob clamped to (60,80) and
        /// strength 1.
        /// </summary>
        protected bool calculateAxisAndStrength(Vector2 originPosition, Vector2 uiPosition, out Vector2 axis, out float strength, out Vector2 fingerPosition)
        {
            float distance = Vector2.Distance(originPosition, uiPosition);

            // 方向是肯定的
            axis = uiPosition - originPosition;
            // Normalize sets a vector too short to normalize to zero, so a pointer exactly on the
            // origin gives a zero axis and zero strength.
            axis.Normalize();

            // 无论摇杆拖到边界之外多少，摇杆位置始终是边界处
            if (distance < RangeRadius)
            {
                fingerPosition = uiPosition;
            }
            else
            {
                fingerPosition = axis * RangeRadius + originPosition;
            }
            // fingerPosition was clamped above, so strength stays between 0 and 1. The zero check
            // keeps strength at 0 instead of NaN when RangeRadius is 0.
            float distFinger = Vector2.Distance(originPosition, fingerPosition);

            // 力度需要计算
            if (distFinger == 0)
            {
                strength = 0;
            }
            else
            {
                strength = distFinger / RangeRadius;
            }
            // This test uses the raw distance, not the clamped one, so it can still return true
            // when CoreRadius is at least RangeRadius, once the pointer goes far enough out.
            if (distance > CoreRadius)
            {
                return true;
            }

            return false;
        }
        #endregion
    }

    #region classic模式 本质是按钮（全区域响应）
    /// <summary>
    /// Whole-area button: the images change only for the enabled state and the press halo, but
    /// OnDrag still measures an axis from the enabled background.
    /// </summary>
    public class Button : ModeBase
    {
        //背景按钮图
        public RectTransform BgEnableRT;
        public RectTransform BgDisableRT;
        public RectTransform BgHaloRT;

        /// <summary>
        /// Shows either the enabled or the disabled background and always hides the halo, so a
        /// change of state during a press also clears the halo.
        /// </summary>
        public override bool IsEnable
        {
            get { return mIsEnable; }
            set
            {
                mIsEnable = value;
                BgEnableRT.gameObject.SetActive(mIsEnable);
                BgDisableRT.gameObject.SetActive(!mIsEnable);
                BgHaloRT.gameObject.SetActive(false);
            }
        }

        public override void Reset()
        {
            if (BgEnableRT == null
                || BgDisableRT == null
                || BgHaloRT == null)
            {
                Debug.LogError("Button 模式下按钮的背景图不能为空");
                return;
            }
            // 默认是开启
            IsEnable = true;
        }

        public override void OnPointerDown(PointerEventData eventData)
        {
            base.OnPointerDown(eventData);
            BgHaloRT.gameObject.SetActive(true);
        }

        public override void OnPointerUp()
        {
            base.OnPointerUp();
            BgHaloRT.gameObject.SetActive(false);
        }

        public override bool OnDrag(PointerEventData eventData, out Vector2 axis, out float strength)
        {
            // The background's anchoredPosition is taken as the centre, so it lines up only if
            // that position is in the same ParentRT space as the converted pointer.
            Vector2 origin = BgEnableRT.anchoredPosition;
            Vector2 stick = screenPosition2UIPosition(eventData.position);

            Vector2 fingerPosition;
            return calculateAxisAndStrength(origin, stick, out axis, out strength, out fingerPosition);
        }
    }

    #endregion

    #region 摇杆模式 - 固定摇杆
    /// <summary>
    /// Joystick with a background that never moves and is shown only while pressed. Inside
    /// RangeRadius the inner knob follows the pointer; beyond it, DragOutsideRT replaces it,
    /// clamped to the edge.
    /// </summary>
    public class FixedJoystick : ModeBase
    {
        //背景可用的按钮图
        public RectTransform BgEnableRT;
        public RectTransform DragInsideRT;
        public RectTransform DragOutsideRT;

        // 当前是否设置为可用
        public override bool IsEnable
        {
            get { return mIsEnable; }
            // Whatever the value, the background and the outer knob are hidden and both knobs are
            // recentred; only the inner knob's visibility follows the flag.
            set
            {
                mIsEnable = value;

                BgEnableRT.gameObject.SetActive(false);

                DragInsideRT.gameObject.SetActive(mIsEnable);
                DragInsideRT.anchoredPosition = BgEnableRT.anchoredPosition;

                DragOutsideRT.gameObject.SetActive(false);
                DragOutsideRT.anchoredPosition = BgEnableRT.anchoredPosition;
            }
        }

        public override void Reset()
        {
            if (BgEnableRT == null
                || DragInsideRT == null
                || DragOutsideRT == null)
            {
                Debug.LogError("FixedJoystick 模式下背景，中心圆的图都不能为空");
                return;
            }
            // 默认是可用
            IsEnable = true;
        }

        #region 手指交互事件
        /// <summary>
        /// Calls OnDrag right away so the knob jumps to the touch point in the same frame. The axis
        /// is thrown away here, because axis events come only from AdvancedButton's Update.
        /// </summary>
        public override void OnPointerDown(PointerEventData eventData)
        {
            base.OnPointerDown(eventData);
            BgEnableRT.gameObject.SetActive(true);
            Vector2 axis; float strength;
            OnDrag(eventData, out axis, out strength);
        }

        public override void OnPointerUp()
        {
            // Back to the idle look: background hidden, inner knob shown at the centre, outer knob
            // hidden.
            base.OnPointerUp();
            BgEnableRT.gameObject.SetActive(false);

            DragInsideRT.gameObject.SetActive(true);
            DragInsideRT.anchoredPosition = BgEnableRT.anchoredPosition;

            DragOutsideRT.gameObject.SetActive(false);
            DragOutsideRT.anchoredPosition = BgEnableRT.anchoredPosition;
        }

        public override bool OnDrag(PointerEventData eventData, out Vector2 axis, out float strength)
        {
            Vector2 origin = BgEnableRT.anchoredPosition;
            Vector2 finger = screenPosition2UIPosition(eventData.position);

            Vector2 fingerPosition;
            bool ret = calculateAxisAndStrength(origin, finger, out axis, out strength, out fingerPosition);
            // The unclamped distance picks which knob to show. At exactly RangeRadius the outer
            // knob is shown, the same condition calculateAxisAndStrength uses for clamping.
            float distance = Vector2.Distance(origin, finger);

            if (distance < RangeRadius)
            {
                // The implicit bool uses Unity's object test, which is false for destroyed objects
                // as well as for null.
                if (DragInsideRT)
                {
                    DragInsideRT.anchoredPosition = finger;
                    DragInsideRT.gameObject.SetActive(true);
                }

                if (DragOutsideRT)
                {
                    DragOutsideRT.gameObject.SetActive(false);
                }
            }
            else
            {
                if (DragInsideRT)
                {
                    DragInsideRT.gameObject.SetActive(false);
                }

                if (DragOutsideRT)
                {
                    DragOutsideRT.anchoredPosition = fingerPosition;
                    DragOutsideRT.gameObject.SetActive(true);
                }
            }
            
            return ret;
        }
        #endregion
    }
    #endregion

    #region 摇杆模式 - 按下摇杆
    /// <summary>
    /// Joystick that recentres on the touch point: the press position becomes the origin, and the
    /// background moves there while the finger is down.
    /// </summary>
    public class FollowJoystick : ModeBase
    {
        //摇杆原始位置
        public Vector2 OrginalUiPosition;

        //背景可用的按钮图
        public RectTransform BgEnableRT;
        public RectTransform DragInsideRT;
        public RectTransform DragOutsideRT;

        // 按下去的位置
        private Vector2 mPointerDownUiPosition;

        // 当前是否设置为可用
        public override bool IsEnable
        {
            get { return mIsEnable; }
            set 
            {
                // Every image goes back to OrginalUiPosition and only the inner knob can be
                // visible, so changing the state also undoes where a press had moved things.
                mIsEnable = value; 

                BgEnableRT.gameObject.SetActive(false);
                BgEnableRT.anchoredPosition = OrginalUiPosition;

                DragInsideRT.gameObject.SetActive(mIsEnable);
                DragInsideRT.anchoredPosition = OrginalUiPosition;

                DragOutsideRT.gameObject.SetActive(false);
                DragOutsideRT.anchoredPosition = OrginalUiPosition;
            }
        }

        public override void Reset()
        {
            if ( BgEnableRT == null
                || DragInsideRT == null
                || DragOutsideRT == null)
            {
                Debug.LogError("FollowJoystick 模式下背景，中心圆的图都不能为空");
                return;
            }
            // 默认是可用
            IsEnable = true;
        }

        #region 手指交互事件
        public override void OnPointerDown(PointerEventData eventData)
        {
            base.OnPointerDown(eventData);
            // The press point becomes the drag origin; the trace-finger drag can move it later.
            mPointerDownUiPosition = screenPosition2UIPosition(eventData.position);
                
            BgEnableRT.gameObject.SetActive(true);
            // @注意 DragInsideRT/DragOutsideRT 和 BgEnableRT 共享一个父节点
            BgEnableRT.anchoredPosition = mPointerDownUiPosition;
            Vector2 axis; float strength;
            // The first OnDrag sees the pointer on the origin, so the knob sits at the touch point
            // with zero strength.
            OnDrag(eventData, out axis, out strength);
        }

        public override void OnPointerUp()
        {
            base.OnPointerUp();
            BgEnableRT.gameObject.SetActive(false);
            // Everything returns to OrginalUiPosition, and the next press sets a new origin.
            BgEnableRT.anchoredPosition = OrginalUiPosition; 
    
            DragInsideRT.gameObject.SetActive(true);
            DragInsideRT.anchoredPosition = OrginalUiPosition;

            DragOutsideRT.gameObject.SetActive(false);
            DragOutsideRT.anchoredPosition = OrginalUiPosition;
        }

        // 原始版本
        private bool onHandleNormalDrag(PointerEventData eventData, out Vector2 axis, out float strength)
        {
            // Same logic as FixedJoystick.OnDrag, but measured from the press point instead of
            // from the background.
            Vector2 origin = mPointerDownUiPosition;
            Vector2 finger = screenPosition2UIPosition(eventData.position);

            Vector2 fingerPosition;
            bool ret = calculateAxisAndStrength(origin, finger, out axis, out strength, out fingerPosition);
            float distance = Vector2.Distance(origin, finger);
            if (distance < RangeRadius)
            {
                if (DragInsideRT)
                {
                    DragInsideRT.anchoredPosition = finger;
                    DragInsideRT.gameObject.SetActive(true);
                }

                if (DragOutsideRT)
                {
                    DragOutsideRT.gameObject.SetActive(false);
                }
            }
            else
            {
                if (DragInsideRT)
                {
                    DragInsideRT.gameObject.SetActive(false);
                }

                if (DragOutsideRT)
                {
                    DragOutsideRT.anchoredPosition = fingerPosition;
                    DragOutsideRT.gameObject.SetActive(true);
                }
            }
            
            return ret;
        }

        //可拉住手指版本
        private bool onHandleDragWithTraceFinger(PointerEventData eventData, out Vector2 axis, out float strength)
        {
            // Behaves like the normal version inside RangeRadius; beyond it, the origin is pulled
            // toward the finger rather than clamping the knob.
            Vector2 origin = mPointerDownUiPosition;
            Vector2 finger = screenPosition2UIPosition(eventData.position);

            Vector2 fingerPosition;
            bool ret = calculateAxisAndStrength(origin, finger, out axis, out strength, out fingerPosition);
            float distance = Vector2.Distance(origin, finger);
            if (distance < RangeRadius)
            {
                if (DragInsideRT)
                {
                    DragInsideRT.anchoredPosition = finger;
                    DragInsideRT.gameObject.SetActive(true);
                }

                if (DragOutsideRT)
                {
                    DragOutsideRT.gameObject.SetActive(false);
                }
            }
            else
            {
                //←瞬间的位置
                mPointerDownUiPosition = Vector2.Lerp(mPointerDownUiPosition, finger, (distance - RangeRadius) / distance);
                
                // The Lerp above moves the origin (distance − RangeRadius)/distance of the way
                // toward the finger, which leaves it exactly RangeRadius behind. For origin (0,0),
                // finger (150,0) and RangeRadius 100, t is 1/3 and the new origin is (50,0). Axis
                // and strength were computed before the move, so this frame reports strength 1.
                // DragOutsideRT is not touched in this branch.
                BgEnableRT.gameObject.SetActive(true);
                BgEnableRT.anchoredPosition = mPointerDownUiPosition;
                
                DragInsideRT.anchoredPosition = finger;
                DragInsideRT.gameObject.SetActive(true);
            }
            
            return ret;
        }

        public override bool OnDrag(PointerEventData eventData, out Vector2 axis, out float strength)
        {
            // isTraceFinger is a local set to true, so every drag goes to the finger-tracing
            // handler.
            bool isTraceFinger = true;
            if (isTraceFinger)
            {
                return onHandleDragWithTraceFinger(eventData, out axis, out strength);
            }

            return onHandleNormalDrag(eventData, out axis, out strength);
        }
        #endregion
    }
    #endregion
}
