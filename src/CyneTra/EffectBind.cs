/*
 * Plays child particles and legacy animations on a delay-then-duration timeline, either placed
 * once at a target or following one of its bones. Play records the target and starts the delay
 * timer. The owner must then call Refesh each frame: it starts playback once the delay ends, keeps
 * the effect on the bone while the duration runs, and calls Stop when the duration is over. Two
 * FiniteTime timers, which use real time since startup, hold this state.
 */
using UnityEngine;
using System;

namespace CyneTra
{
    public class EffectBind : MonoBehaviour
    {
        public BindType bindType;
        public Transform bone;
        public string boneName = string.Empty;//绑定骨骼名称
        public Vector3 positionOffset = Vector3.zero;//绑定偏移
        public Vector3 rotateOffset = Vector3.zero;//绑定方向偏移
        public bool applyTerrain;//应用地形
        public float heightOffset;
        public float trackSpeed;//跟踪速度
        public float delay;//延时
        public float duration;//持续时间

        private ParticleSystem[] m_particleSystems;
        private Animation[] m_animations;
        private FiniteTime m_delay = new FiniteTime();
        private FiniteTime m_duration = new FiniteTime();
        private bool m_isComplete;

        /// <summary>
        /// True once Refesh has seen the duration run out, or Stop was called, until the next
        /// Play. During the delay phase it stays false.
        /// </summary>
        public bool isEnd { get { return m_isComplete; } }

        /// <summary>
        /// Caches only active children, since GetComponentsInChildren skips inactive objects by
        /// default. Components added later are never played or stopped.
        /// </summary>
        void Awake()
        {
            m_particleSystems = gameObject.GetComponentsInChildren<ParticleSystem>();
            m_animations = gameObject.GetComponentsInChildren<Animation>();
        }

        public void Play(Transform target)
        {
            m_isComplete = false;
            // A delay of 0 counts as already ended, so the next Refesh starts playback. A negative
            // delay never ends, so playback never starts.
            m_delay.Start(delay, 0, false);

            if(target != null)
            {
                // With no binding, the effect is placed once at the target pose plus offsets.
                // Otherwise only the bone is looked up here, and Refesh does the moving. A null
                // target leaves bone unchanged.
                if(bindType == BindType.none)
                {
                    transform.position = target.position + positionOffset;
                    transform.eulerAngles = target.eulerAngles + rotateOffset;
                }
                else
                {
                    bone = GetChildByName(target, boneName);
                }
            }
        }

        public void SetColor(Color color)
        {
            foreach(ParticleSystem ps in m_particleSystems)
            {
                // Accessing Renderer.material gives this renderer its own material instance, so
                // the tint leaves the shared asset alone. Trail renderers are collected fresh on
                // each call.
                Renderer render = ps.GetComponent<Renderer>();
                if(render != null)
                {
                    render.material.color = color;
                }
                var main = ps.main;
                main.startColor = color;
            }

            TrailRenderer[] trailRenders = GetComponentsInChildren<TrailRenderer>();
            foreach(TrailRenderer tr in trailRenders)
            {
                tr.startColor = color;
                tr.endColor = color;
            }
        }

        public void Stop()
        {
            if(m_particleSystems!=null)
            {
                foreach(ParticleSystem ps in m_particleSystems)
                {
                    ps.Stop();
                }
            }

            if(m_animations != null)
            {
                foreach(Animation animation in m_animations)
                {
                    animation.Stop();
                }
            }

            // Stopping the duration timer clears isRunning, which lets a later Play cycle start it
            // again in Refesh.
            m_duration.Stop();
            m_isComplete = true;
        }

        public void Refesh()//每帧更新
        {
            if(m_isComplete)
            {
                return;
            }

            if (m_duration.isRunning && m_duration.isEnd)//持续（动画）是否播放完
            {
                Stop();
            }
            else
            {
                if(m_delay.isEnd && !m_duration.isRunning)//延时结束 并且 持续计时尚未启动
                {
                    // A duration of 0 counts as ended at once, so the next Refesh calls Stop and
                    // the effect shows for one frame. A negative duration never ends, so the
                    // effect runs until Stop is called.
                    m_duration.Start(duration, 0, false);//持续（动画）计时开始

                    foreach (ParticleSystem ps in m_particleSystems)
                    {
                        ps.Play();
                    }

                    foreach (Animation animation in m_animations)
                    {
                        animation.Play();
                    }
                }

                if(m_duration.isRunning && !m_duration.isEnd && bindType != BindType.none)
                {
                    if (bindType == BindType.follow)//绑定到骨骼上
                    {
                        if (bone != null)//跟随
                        {
                            transform.position = bone.position + positionOffset;
                            transform.eulerAngles = bone.eulerAngles + rotateOffset;
                        }
                    }
                    else
                    {
                        // Any bindType other than none and follow logs this message every frame
                        // while the duration runs and leaves the effect where it is.
                        Debug.Log("<color=#ff0000>跟踪尚未支持,马上支持...</color>");
                    }
                }
            }
        }

        /// <summary>
        /// Depth-first search that starts with root itself and compares names without case. Returns
        /// the first match, or null.
        /// </summary>
        Transform GetChildByName(Transform root, string name)
        {
            if (root == null) return null;
            if (root.name.ToLower() == name.ToLower()) return root;

            Transform child = null;
            foreach(Transform t in root)
            {
                child = GetChildByName(t, name);
                if(child != null)
                {
                    return child;
                }
            }
            return null;
        }
    }
}
