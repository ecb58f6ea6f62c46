using UnityEngine;

namespace CyneTra
{
    /// <summary>
    /// Timer based on Time.realtimeSinceStartup, so timeScale does not affect it. A negative limit
    /// means it never ends, and zero counts as already ended.
    /// </summary>
    public class FiniteTime
    {
        protected float m_limitTime;//time limit of the timer
        protected float m_startTime;//real time when the timer was last started or resumed
        protected float m_runTime;//time accumulated before the last start or resume
        protected bool m_isRunning;//is or not the timer working
        protected bool m_isPause = true;//is or not the timer paused

        public float passTime
        {
            get
            {
                // Only meaningful while unpaused, because m_startTime is 0 when started paused.
                float value = Time.realtimeSinceStartup - m_startTime + m_runTime;
                return m_limitTime < 0.0f ? value : Mathf.Min(m_limitTime, value) ;
            }
        }

        public float restTime
        {
            get
            {
                if(m_limitTime < 0.0f)
                {
                    return -1.0f;
                }
                else if (m_isPause)
                {
                    // While paused only the stored run time counts, since m_startTime is stale.
                    return m_limitTime - m_runTime;
                }
                else
                {
                    return m_limitTime - passTime;
                }
            }
        }

        public bool isEnd
        {
            get
            {
                if(m_limitTime < 0.0f)
                {
                    return false;
                }
                else if(!m_isRunning || m_limitTime == 0.0f)
                {
                    // A stopped timer always reports ended. Callers must check isRunning to tell
                    // "stopped" apart from "ran out".
                    return true;
                }
                else if (m_isPause)
                {
                    return m_runTime >= m_limitTime;
                }
                else
                {
                    return progress >= 1.0f;
                }
            }
        }

        public bool isPause { get { return m_isPause; } }
        public bool isRunning { get { return m_isRunning; } }
        public float duration { get { return m_limitTime; } }
        public float progress {
            get
            {
                if (m_limitTime <= 0)
                {
                    return 0.0f;
                }
                else
                {
                    // Example: a limit of 4 with 1 second left gives 1 - 1/4 = 0.75.
                    float progress = 1 - this.restTime / m_limitTime;
                    return Mathf.Min(progress, 1.0f);
                }
            }
        }

        public virtual void Start(float limitTime, float runTime, bool isPause)
        {
            m_limitTime = limitTime;
            // Clamped so that a resume offset can never exceed a limit that ends.
            m_runTime = limitTime < 0.0f ? runTime : Mathf.Min(limitTime, runTime);
            m_isPause = isPause;
            m_isRunning = true;
            m_startTime = m_isPause ? 0.0f : Time.realtimeSinceStartup;
        }

        public virtual void Pause()
        {
            if (!m_isPause)
            {
                m_isPause = true;
                // Adds the time since the last resume to the stored run time. Example: 1.5 s
                // stored plus 2 s running gives 3.5 s, capped at a limit that ends.
                float runTime = m_runTime + Time.realtimeSinceStartup - m_startTime;
                m_runTime = m_limitTime < 0.0f ? runTime : Mathf.Min(m_limitTime, runTime);
            }
        }

        public virtual void Resume()
        {
            if (m_isPause)
            {
                m_isPause = false;
                m_startTime = Time.realtimeSinceStartup;
            }
        }

        public virtual void Reset(float runTime, bool isPause)
        {
            // Keeps the current limit, so calling this after Stop restarts with a limit of 0 and
            // ends at once.
            Start(m_limitTime, runTime, isPause);
        }

        public virtual void Stop()
        {
            m_isRunning = false;
            // Zeroing the limit makes passTime and restTime 0 afterwards.
            m_limitTime = 0.0f;
        }
    }
}
