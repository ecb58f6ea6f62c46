using UnityEngine;

namespace Assets.Plugins.MobaEditor.Scripts.Controller
{
    // The values arrive as ints from the animator's events and parameters.
    public enum MoveType { }
    public enum DeadType { }
    public enum DamageType { }
    public enum ReloadType { }
    public enum ItemType { }

    public enum WeaponType
    {
        None = 0,
    }

    public static class AnimatorExtension
    {
        /// <summary>
        /// Length of the controller's clip of that name, 0 when there is none.
        /// </summary>
        public static float GetClipLength(this Animator animator, string clipName)
        {
            if (animator.runtimeAnimatorController != null)
            {
                foreach (AnimationClip clip in animator.runtimeAnimatorController.animationClips)
                {
                    if (clip.name == clipName)
                    {
                        return clip.length;
                    }
                }
            }
            return 0;
        }
    }
}
