// Stand-in for the Unity engine: the host's part of the player loop, for the example and the
// tests. One call runs a frame, one draws the gizmos, one empties the scene.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Host
    {
        // Start once for each new enabled behaviour, then Update, then LateUpdate, on enabled
        // behaviours of active objects.
        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            foreach (MonoBehaviour behaviour in Running())
            {
                if (!behaviour.mStarted)
                {
                    behaviour.mStarted = true;
                    behaviour.Call("Start");
                }
            }
            foreach (MonoBehaviour behaviour in Running())
            {
                behaviour.Call("Update");
            }
            foreach (MonoBehaviour behaviour in Running())
            {
                behaviour.Call("LateUpdate");
            }
        }

        public static void DrawGizmos()
        {
            foreach (MonoBehaviour behaviour in Running())
            {
                behaviour.Call("OnDrawGizmos");
            }
        }

        public static void Clear()
        {
            GameObject.sAll.Clear();
            Input.axes.Clear();
            System.Array.Clear(Input.mouseButtons, 0, Input.mouseButtons.Length);
            Input.mousePosition = Vector3.zero;
            Time.deltaTime = 0;
            GL.lines.Clear();
            LightmapSettings.lightmaps = new LightmapData[0];
            LightmapSettings.lightmapsMode = LightmapsMode.NonDirectional;
            RenderSettings.skybox = null;
        }

        private static List<MonoBehaviour> Running()
        {
            List<MonoBehaviour> running = new List<MonoBehaviour>();
            foreach (GameObject go in GameObject.sAll.ToArray())
            {
                if (go.activeInHierarchy)
                {
                    foreach (Component component in go.Components)
                    {
                        MonoBehaviour behaviour = component as MonoBehaviour;
                        if (behaviour != null && behaviour.enabled)
                        {
                            running.Add(behaviour);
                        }
                    }
                }
            }
            return running;
        }
    }
}
