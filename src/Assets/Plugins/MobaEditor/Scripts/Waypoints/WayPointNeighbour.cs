using System;
using System.Collections.Generic;
using DALRITRO.Basic.FixNum;
using UnityEngine;

namespace Assets.Plugins.MobaEditor.Scripts.Waypoints
{
    public enum WayPointNeighbourType
    {
        DirectConnected,
        CrossStoneWall,//可穿越石墙
    }

    /// <summary>
    /// A link to a sibling waypoint, by name, with its distance on the XZ plane.
    /// </summary>
    [Serializable]
    public class WayPointNeighbour
    {
        [SerializeField]
        public string NeighbourName;

        [SerializeField]
        public Fix NeighbourDistance;

        [SerializeField]
        public WayPointNeighbourType WayPointNeighbourType = WayPointNeighbourType.DirectConnected;
    }

    [Serializable]
    public class WayPointNeighbourList : List<WayPointNeighbour>
    {
    }
}
