// Stand-in for the Unity engine: Animator and its clips. It keeps the parameters and the state it
// was sent, for the host to read back; nothing is animated.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length;
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips = new AnimationClip[0];
    }

    public struct AnimatorStateInfo
    {
        internal string mName;

        public bool IsName(string name)
        {
            return mName == name;
        }
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;

        private readonly Dictionary<int, float> mFloats = new Dictionary<int, float>();
        private readonly Dictionary<int, int> mIntegers = new Dictionary<int, int>();
        private readonly Dictionary<int, bool> mBools = new Dictionary<int, bool>();
        private string mState;

        public static int StringToHash(string name)
        {
            // FNV-1a over the characters.
            unchecked
            {
                int hash = (int)2166136261;
                foreach (char c in name)
                {
                    hash = (hash ^ c) * 16777619;
                }
                return hash;
            }
        }

        public void SetFloat(int id, float value) { mFloats[id] = value; }
        public void SetInteger(int id, int value) { mIntegers[id] = value; }
        // A trigger is a bool that stays set until a transition uses it.
        public void SetTrigger(int id) { mBools[id] = true; }

        // host: what was set, 0 or false when nothing was.
        public float GetFloat(int id) { float v; return mFloats.TryGetValue(id, out v) ? v : 0; }
        public int GetInteger(int id) { int v; return mIntegers.TryGetValue(id, out v) ? v : 0; }
        public bool GetBool(int id) { bool v; return mBools.TryGetValue(id, out v) && v; }

        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer, float normalizedTimeOffset)
        {
            mState = stateName;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { mName = mState };
        }
    }
}
