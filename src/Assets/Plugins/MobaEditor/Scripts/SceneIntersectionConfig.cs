/*
 * Serializable data for one scene intersection point: a name, three FixVec2 positions, a list of
 * FixVec2 points and a list of waypoint neighbours. Every field is initialized at declaration, so
 * a new object starts with empty, non-null parts, though the setters accept any value, null
 * included. SceneInfoPathConfig wraps a private serialized point list and exposes it only by
 * index, append and count.
 */
using Assets.Plugins.MobaEditor.Scripts.Waypoints;
using DALRITRO.Basic.FixNum;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Plugins.MobaEditor.Scripts
{
    [Serializable]
    public class SceneInfoPathConfig
    {
        [SerializeField]
        private List<FixVec2> path;

        public SceneInfoPathConfig()
        {
            path = new List<FixVec2>();
        }

        /// <summary>
        /// Plain list indexing: i must be from 0 to getPathCount() - 1, or List&lt;T&gt; throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public FixVec2 getPathById(int i)
        {
            return path[i];
        }

        public void addPath(FixVec2 elem)
        {
            path.Add(elem);
        }

        public int getPathCount()
        {
            return path.Count;
        }
    }

    [Serializable]    
    public class SceneIntersectionConfig
    {
        [SerializeField]
        string mInterPtName;
        public string InterPtName
        {
            get { return this.mInterPtName; }
            set { this.mInterPtName = value; }
        }

        [SerializeField]
        FixVec2 mInterPtPosition = new FixVec2();
        public FixVec2 InterPtPosition
        {
            get { return this.mInterPtPosition; }
            set { this.mInterPtPosition = value; }
        }

        [SerializeField]
        FixVec2 mInterPtOpenDoorPosition = new FixVec2();
        public FixVec2 InterPtOpenDoorPosition
        {
            get { return this.mInterPtOpenDoorPosition; }
            set { this.mInterPtOpenDoorPosition = value; }
        }

        [SerializeField]
        FixVec2 mInterPtOpenSkillPosition = new FixVec2();
        public FixVec2 InterPtOpenSkillPosition
        {
            get { return this.mInterPtOpenSkillPosition; }
            set { this.mInterPtOpenSkillPosition = value; }
        }

        /// <summary>
        /// Uses the same point-list type as paths; read it through getPathById and getPathCount.
        /// </summary>
        [SerializeField]
        SceneInfoPathConfig mInterPtFaceList = new SceneInfoPathConfig();
        public SceneInfoPathConfig InterPtFaceList
        {
            get { return this.mInterPtFaceList; }
            set { this.mInterPtFaceList = value; }
        }

        [SerializeField]
        WayPointNeighbourList mNeighbourList = new WayPointNeighbourList();
        public WayPointNeighbourList NeighbourList
        {
            get { return this.mNeighbourList; }
            set { this.mNeighbourList = value; }
        }
    }//交叉点
}//namespace
