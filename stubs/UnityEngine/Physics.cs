// Stand-in for the Unity engine: raycasts against box colliders, and the layer names of
// ProjectSettings/TagManager.asset.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
    }

    public class Collider : Behaviour
    {
        // The distance along the unit direction at which the ray enters, or false.
        internal virtual bool Raycast(Vector3 origin, Vector3 direction, out float distance)
        {
            distance = 0;
            return false;
        }
    }

    // An axis-aligned box around its transform's position.
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);

        internal override bool Raycast(Vector3 origin, Vector3 direction, out float distance)
        {
            Vector3 middle = transform.position + center;
            float[] o = { origin.x, origin.y, origin.z };
            float[] d = { direction.x, direction.y, direction.z };
            float[] min = { middle.x - size.x / 2, middle.y - size.y / 2, middle.z - size.z / 2 };
            float[] max = { middle.x + size.x / 2, middle.y + size.y / 2, middle.z + size.z / 2 };
            float enter = float.NegativeInfinity, leave = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                if (d[i] == 0)
                {
                    if (o[i] < min[i] || o[i] > max[i])
                    {
                        distance = 0;
                        return false;
                    }
                    continue;
                }
                float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
                enter = Math.Max(enter, Math.Min(t1, t2));
                leave = Math.Min(leave, Math.Max(t1, t2));
            }
            distance = enter;
            // A ray that starts inside a collider does not hit it, as in the engine.
            return enter >= 0 && enter <= leave;
        }
    }

    public static class Physics
    {
        // The nearest hit among enabled colliders of active objects whose layer is in the mask.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            direction = direction.normalized;
            bool hit = false;
            foreach (GameObject go in GameObject.sAll)
            {
                if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0)
                {
                    continue;
                }
                foreach (Collider collider in go.Components.FindAll(c => c is Collider))
                {
                    float distance;
                    if (collider.enabled && collider.Raycast(origin, direction, out distance) && distance <= maxDistance && (!hit || distance < hitInfo.distance))
                    {
                        hit = true;
                        hitInfo.collider = collider;
                        hitInfo.distance = distance;
                        hitInfo.point = origin + direction * distance;
                    }
                }
            }
            return hit;
        }
    }

    public static class LayerMask
    {
        private static string[] sLayers;

        // The engine's built-in layers, then the user layers of the project's TagManager; -1 when
        // the name is unknown.
        public static int NameToLayer(string layerName)
        {
            if (sLayers == null)
            {
                sLayers = ReadLayers();
            }
            return Array.IndexOf(sLayers, layerName);
        }

        // Read once: slots 0 to 7 are the engine's, the user layers start at 8.
        private static string[] ReadLayers()
        {
            string[] layers = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null };
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ProjectSettings", "TagManager.asset");
            if (!File.Exists(file))
            {
                return layers;
            }
            List<string> names = new List<string>(layers);
            int slot = -1;
            foreach (string line in File.ReadAllLines(file))
            {
                string item = line.Trim();
                if (item == "layers:")
                {
                    slot = 0;
                }
                else if (slot >= 0 && item.StartsWith("-"))
                {
                    string name = item.Substring(1).Trim();
                    if (slot >= 8)
                    {
                        names.Add(name == "" ? null : name);
                    }
                    slot++;
                }
                else if (slot >= 0)
                {
                    break;
                }
            }
            return names.ToArray();
        }
    }
}
