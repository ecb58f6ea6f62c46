// Stand-in for the Unity engine: Camera, Screen, Input, Time and Debug. The host sets the input
// and the screen size; time comes from the frame step and a real clock.
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic;
        public float orthographicSize = 5;
        public float fieldOfView = 60;

        // The first enabled camera on an active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (GameObject go in GameObject.sAll)
                {
                    Camera camera = go.GetComponent<Camera>();
                    if (camera != null && camera.enabled && go.activeInHierarchy && go.tag == "MainCamera")
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        // position.z is the distance in front of the camera.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float halfHeight = orthographic ? orthographicSize : position.z * (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
            float halfWidth = halfHeight * Screen.width / Screen.height;
            Vector3 local = new Vector3(
                (position.x / Screen.width * 2 - 1) * halfWidth,
                (position.y / Screen.height * 2 - 1) * halfHeight,
                position.z);
            return transform.position + transform.rotation * local;
        }
    }

    public static class Screen
    {
        // host
        public static int width = 1920;
        public static int height = 1080;
    }

    public static class Input
    {
        // host: what the input devices say this frame.
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static readonly bool[] mouseButtons = new bool[3];
        public static Vector3 mousePosition;

        public static float GetAxis(string axisName)
        {
            float value;
            return axes.TryGetValue(axisName, out value) ? value : 0;
        }

        public static bool GetMouseButton(int button)
        {
            return mouseButtons[button];
        }
    }

    public static class Time
    {
        private static readonly Stopwatch sClock = Stopwatch.StartNew();

        public static float deltaTime { get; internal set; }

        public static float realtimeSinceStartup
        {
            get { return (float)sClock.Elapsed.TotalSeconds; }
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
    }
}
