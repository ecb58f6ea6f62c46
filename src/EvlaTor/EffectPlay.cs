/*
 * Maps a child Animator's clip names to effect nodes and plays both together. Play crossfades the
 * Animator to the named state and starts the EffectBind registered under that name, and Update
 * then refreshes that bind each frame until it reports end. Only the bind most recently set by
 * Play is refreshed. Nodes are assigned through the string indexer, which also records each node's
 * EffectBind.
 */
using System.Collections.Generic;
using UnityEngine;
using CyneTra;

namespace EvlaTor
{
    public class EffectPlay : MonoBehaviour
    {
        public Animator animator;
        public Dictionary<string, AnimationClip> animationClips = new Dictionary<string, AnimationClip>();

        private Dictionary<string, Transform> m_effectNodes = new Dictionary<string, Transform>();
        private Dictionary<string,EffectBind> m_effectBinds = new Dictionary<string, EffectBind>();
        private EffectBind m_effectBind;

        /// <summary>
        /// Get throws KeyNotFoundException for names not in the map. Set also accepts new names; a
        /// null node, or one without an EffectBind, removes the bind for that name but still stores
        /// the node.
        /// </summary>
        public Transform this[string name]
        {
            get
            {
                return m_effectNodes[name];
            }
            set
            {
                if(value == null)
                {
                    m_effectBinds.Remove(name);
                }
                else
                {
                    EffectBind eb = value.GetComponentInChildren<EffectBind>();
                    if(eb == null)
                    {
                        m_effectBinds.Remove(name);
                    }
                    else
                    {
                        m_effectBinds[name] = eb;
                    }
                }
                m_effectNodes[name] = value;
            }
        }

        public void Awake()
        {
            GetAnimation();
        }

        private void Update()
        {
            if(m_effectBind != null && !m_effectBind.isEnd)
            {
                m_effectBind.Refesh();
            }
        }

        public void GetAnimation()
        {
            animationClips.Clear();
            // Clearing the nodes also drops any effect nodes assigned earlier, with their binds.
            m_effectNodes.Clear();
            m_effectBinds.Clear();
            // Searches children, inactive ones included. With no Animator or no controller, all
            // three maps stay empty.
            animator = gameObject.GetComponentInChildren<Animator>(true);
            if(animator != null && animator.runtimeAnimatorController!=null)
            {
                AnimationClip[] clips = animator.runtimeAnimatorController.animationClips;
                for(int i = 0; i < clips.Length; i++)
                {
                    AnimationClip clip = clips[i];
                    string name = clip.name;
                    // A clip name that repeats is kept once. Each name starts with a null node
                    // until the indexer assigns one.
                    if(!animationClips.ContainsKey(name))
                    {
                        animationClips.Add(name, clip);
                        m_effectNodes.Add(name, null);
                    }
                }
            }
        }

        public void Play(string name)
        {
            if(animator != null)
            {
                // Zero transition time on layer 0 from normalized time 0, so the state restarts at
                // once.
                animator.CrossFade(name, 0, 0, 0);

                // On a miss, TryGetValue sets m_effectBind to null, so an effect still running
                // from an earlier Play stops being refreshed.
                if(m_effectBinds.TryGetValue(name, out m_effectBind))
                {
                    m_effectBind.Play(this.transform);
                }
            }
        }

        public void Stop(string name)
        {
            if(animator != null)
            {
                EffectBind eb;
                if(m_effectBinds.TryGetValue(name, out eb))
                {
                    eb.Stop();
                }
            }
        }
    }
}
