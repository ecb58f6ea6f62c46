/*
 * Serializable record keeping one waypoint name in a public field.
 */
using System;
using UnityEngine;

namespace Assets.Plugins.MobaEditor.Scripts.Waypoints
{
    [Serializable]
    public class GridInfo
    {
        [SerializeField]
        public string nearestWayPointName;
    }
}
