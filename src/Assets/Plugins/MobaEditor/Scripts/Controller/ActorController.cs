/*
 * Drives an Animator from gameplay calls and turns animation-side callbacks back into typed
 * events. The public methods for move, death, damage, reload, item use and weapon fire write
 * Animator parameters through hashes computed once per instance. Each public method does nothing
 * while the GameObject's own active flag is off. The private On* methods work the other way: each
 * takes an int, casts it to its enum and raises the matching event when it has subscribers.
 */
using Assets.Plugins.MobaEditor.Scripts.Controller;
using System;
using UnityEngine;

namespace Assets.Plugins.MobaEditor.Scripts.Controller
{
    public class ActorController : MonoBehaviour
    {
        private Animator mAnimatorController;
        /// <summary>
        /// Looks up the Animator on this same GameObject on first access and caches it. If none is
        /// found, the field stays null and the lookup repeats on every later access.
        /// </summary>
        private Animator AnimatorController
        {
            get
            {
                if (mAnimatorController == null)
                {
                    mAnimatorController = this.transform.GetComponent<Animator>();
                }
                return mAnimatorController;
            }
        }

        /// <summary>
        /// These hashes are computed when the component is constructed, so no call hashes a name
        /// again. Each string must match an Animator Controller parameter name exactly for the set
        /// calls to reach that parameter.
        /// </summary>
        private int hForwardVelocity = Animator.StringToHash("ForwardVelocity");
        private int hStrafeVelocity = Animator.StringToHash("StrafeVelocity");
        private int hMoveType = Animator.StringToHash("MoveType");
        private int hMoveSpeed = Animator.StringToHash("MoveSpeed");
        private int hIsDead = Animator.StringToHash("IsDead");
        private int hDeadType = Animator.StringToHash("DeadType");
        private int hIsDamage = Animator.StringToHash("IsDamage");
        private int hDamageType = Animator.StringToHash("DamageType");
        private int hIsReload = Animator.StringToHash("IsReload");
        private int hReloadType = Animator.StringToHash("ReloadType");
        private int hUseItem = Animator.StringToHash("UseItem");
        private int hItemType = Animator.StringToHash("ItemType");
        private int hWeaponFire = Animator.StringToHash("WeaponFire");
        private int hWeaponType = Animator.StringToHash("WeaponType");
        private int hWeaponSpeed = Animator.StringToHash("WeaponSpeed");

        public event Action<DeadType> OnDeathEndEvent;
        public event Action<DamageType> OnDamageEvent;
        public event Action<ReloadType> OnReloadEndEvent;
        public event Action<ItemType> OnBeginItemEvent;
        public event Action<ItemType> OnUseItemEvent;
        public event Action<ItemType> OnEndItemEvent;
        public event Action<WeaponType> OnBeginWeaponEvent;
        public event Action<WeaponType> OnWeaponFireEvent;
        public event Action<WeaponType> OnEndWeaponEvent;

        /// <summary>
        /// Reads activeSelf, so only this object's own flag counts. An object that is active itself
        /// but sits under an inactive parent still passes.
        /// </summary>
        private bool checkLimit
        {
            get
            {
                return this.gameObject.activeSelf;
            }
        }

        /// <summary>
        /// axisX feeds ForwardVelocity and axisY feeds StrafeVelocity. When the forward value is
        /// negative, the strafe value is negated: axisX -1 and axisY 0.5 give ForwardVelocity -1
        /// and StrafeVelocity -0.5. When axisX is 0 or above, both values pass through unchanged.
        /// </summary>
        public void PushMoveParameter(float axisX, float axisY, MoveType moveType, float moveSpeed)
        {
            if (!checkLimit)
            {
                return;
            }

            float fv = axisX;
            float sv = axisY;
            if (fv < 0)
            {
                sv *= -1.0f;
            }
            AnimatorController.SetFloat(hForwardVelocity, fv);
            AnimatorController.SetFloat(hStrafeVelocity, sv);
            AnimatorController.SetInteger(hMoveType, (int)moveType);
            AnimatorController.SetFloat(hMoveSpeed, moveSpeed);
        }

        public void Dead(DeadType type)
        {
            if (!checkLimit)
            {
                return;
            }

            // The trigger and the type integer are written together in one call, before the
            // Animator's next update reads them. Damage, Reload and UseItem follow the same
            // pattern.
            AnimatorController.SetTrigger(hIsDead);
            AnimatorController.SetInteger(hDeadType, (int)type);
        }

        public void Damage(DamageType type)
        {
            if (!checkLimit)
            {
                return;
            }

            AnimatorController.SetTrigger(hIsDamage);
            AnimatorController.SetInteger(hDamageType, (int)type);
        }

        public void Reload(ReloadType type)
        {
            if (!checkLimit)
            {
                return;
            }

            AnimatorController.SetTrigger(hIsReload);
            AnimatorController.SetInteger(hReloadType, (int)type);
        }

        public void UseItem(ItemType type)
        {
            if (!checkLimit)
            {
                return;
            }

            AnimatorController.SetTrigger(hUseItem);
            AnimatorController.SetInteger(hItemType, (int)type);
        }

        public void WeaponFire(bool onoff, WeaponType type = WeaponType.None, float interval = 0.0f)
        {
            if (!checkLimit)
            {
                return;
            }

            if (onoff)
            {
                // Starting fire sets the trigger and the weapon type, then scales playback so one
                // clip fits in the fire interval. The clip is looked up by the lowercased enum
                // name.
                AnimatorController.SetTrigger(hWeaponFire);
                AnimatorController.SetInteger(hWeaponType, (int)type);

                string statename = type.ToString().ToLower();
                float animatorlength = AnimatorController.GetClipLength(statename);
                // Example: a 0.6 s clip with a 0.3 s interval gives speed 2, so the clip runs
                // twice as fast. If either value is 0 or below, speed stays 1 and the clip plays
                // at its own length.
                float speed = 1;
                if (animatorlength > 0 && interval > 0)
                {
                    speed = animatorlength / interval;
                }
                AnimatorController.SetFloat(hWeaponSpeed, speed);
            }
            else
            {
                // Turning fire off resets the type to None and the speed to 1.
                AnimatorController.SetInteger(hWeaponType, (int)WeaponType.None);
                AnimatorController.SetFloat(hWeaponSpeed, 1);
            }
        }

        /// <summary>
        /// Casts the incoming int to DeadType and raises OnDeathEndEvent. An int outside the enum's
        /// named values is still cast and passed on. Nothing happens when there are no subscribers.
        /// The eight methods below follow the same pattern for their own event and enum.
        /// </summary>
        private void OnDeathEnd(int type)
        {
            if (OnDeathEndEvent != null)
            {
                OnDeathEndEvent((DeadType)type);
            }
        }

        private void OnDamage(int type)
        {
            if (OnDamageEvent != null)
            {
                OnDamageEvent((DamageType)type);
            }
        }

        void OnReloadEnd(int type)
        {
            if (OnReloadEndEvent != null)
            {
                OnReloadEndEvent((ReloadType)type);
            }
        }

        void OnBeginItem(int type)
        {
            if (OnBeginItemEvent != null)
            {
                OnBeginItemEvent((ItemType)type);
            }
        }

        void OnUseItem(int type)
        {
            if (OnUseItemEvent != null)
            {
                OnUseItemEvent((ItemType)type);
            }
        }

        void OnEndItem(int type)
        {
            if (OnEndItemEvent != null)
            {
                OnEndItemEvent((ItemType)type);
            }
        }

        void OnBeginWeapon(int type)
        {
            if (OnBeginWeaponEvent != null)
            {
                OnBeginWeaponEvent((WeaponType)type);
            }
        }

        void OnWeaponFire(int type)
        {
            if (OnWeaponFireEvent != null)
            {
                OnWeaponFireEvent((WeaponType)type);
            }
        }

        void OnEndWeapon(int type)
        {
            if (OnEndWeaponEvent != null)
            {
                OnEndWeaponEvent((WeaponType)type);
            }
        }
    }
}
