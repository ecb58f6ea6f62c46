// Stand-in for the Unity engine: UnityEngine.Events.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    /// <summary>
    /// Holds only listeners added in code, in order; Unity's UnityEvent also calls the persistent
    /// listeners set in the Inspector and offers RemoveListener.
    /// </summary>
    public class UnityEvent
    {
        private readonly List<UnityAction> mListeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { mListeners.Add(call); }

        public void Invoke()
        {
            foreach (UnityAction call in mListeners.ToArray())
            {
                call();
            }
        }
    }

    public class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> mListeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { mListeners.Add(call); }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in mListeners.ToArray())
            {
                call(arg0);
            }
        }
    }

    public class UnityEvent<T0, T1>
    {
        private readonly List<UnityAction<T0, T1>> mListeners = new List<UnityAction<T0, T1>>();

        public void AddListener(UnityAction<T0, T1> call) { mListeners.Add(call); }

        public void Invoke(T0 arg0, T1 arg1)
        {
            foreach (UnityAction<T0, T1> call in mListeners.ToArray())
            {
                call(arg0, arg1);
            }
        }
    }
}
