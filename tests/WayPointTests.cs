/*
 * Tests waypoint linking and the distances and gizmos that depend on it, plus SceneInfoConfig's
 * list of intersections. Links are one-way neighbour entries keyed by name. connectCrossWall
 * upgrades an existing link or adds a new one. disConnect drops every entry with that name, and
 * clear also removes links that point back at the cleared point. Distances are measured on the
 * ground plane and stored as Fix, recomputed on save and on enable.
 */
using System;
using Assets.Plugins.MobaEditor.Scripts;
using Assets.Plugins.MobaEditor.Scripts.Waypoints;
using DALRITRO.Basic.FixNum;
using UnityEngine;
using Xunit;

public class WayPointTests : SceneTest
{
    readonly Transform mRoot;

    public WayPointTests()
    {
        // Every waypoint is made under this root, and a new root is built for each test.
        mRoot = Make("WayPoints", null, Vector3.zero).transform;
    }

    WayPointComponent Point(string name, Vector3 position)
    {
        return Make(name, mRoot, position).AddComponent<WayPointComponent>();
    }

    [Fact]
    public void Linking_ConnectsOneWayAndClearsBackLinks()
    {
        WayPointComponent a = Point("A", Vector3.zero), b = Point("B", new Vector3(1, 0, 0)), c = Point("C", new Vector3(0, 0, 2));
        a.connect(b);
        // Connecting twice adds no duplicate, and the target gets no link back.
        a.connect(b);
        Assert.Equal(new[] { "B" }, a.Neighbours.ConvertAll(n => n.NeighbourName));
        Assert.Empty(b.Neighbours);
        Assert.Equal(WayPointNeighbourType.DirectConnected, a.Neighbours[0].WayPointNeighbourType);

        // A plain link is upgraded in place; a new one is added as cross-wall.
        a.connectCrossWall(b);
        a.connectCrossWall(c);
        Assert.Equal(2, a.Neighbours.Count);
        Assert.All(a.Neighbours, n => Assert.Equal(WayPointNeighbourType.CrossStoneWall, n.WayPointNeighbourType));

        // A hand-added duplicate for C is removed along with the original, so only B remains.
        a.Neighbours.Add(new WayPointNeighbour { NeighbourName = "C" });
        a.disConnect(c);
        Assert.Equal(new[] { "B" }, a.Neighbours.ConvertAll(n => n.NeighbourName));

        b.connect(a);
        c.connect(a);
        c.connect(b);
        a.connect(c);
        // Clearing A empties its own list and removes links to A from B and C; C keeps its link to
        // B.
        a.clear();
        Assert.Empty(a.Neighbours);
        Assert.Empty(b.Neighbours);
        Assert.Equal(new[] { "B" }, c.Neighbours.ConvertAll(n => n.NeighbourName));
    }

    [Fact]
    public void Distances_AreMeasuredOnTheGroundOnSaveAndOnEnable()
    {
        WayPointComponent a = Point("A", new Vector3(1, 0, 1));
        WayPointComponent b = Point("B", new Vector3(4, 7, 5));
        a.connect(b);
        // The ground distance from (1,1) to (4,5) is 3-4-5, so 5 exactly, whatever the heights.
        Assert.Equal((Fix)5, a.Neighbours[0].NeighbourDistance);

        b.transform.position = new Vector3(1, -3, 9);
        a.updateOnSave();
        // Moved to (1,9): dz 8, dx 0, so 8 after updateOnSave; y -3 is ignored.
        Assert.Equal((Fix)8, a.Neighbours[0].NeighbourDistance);

        b.transform.position = new Vector3(7, 0, 9);
        a.gameObject.SetActive(false);
        // Re-enabling recomputes: (1,1) to (7,9) is 6-8-10.
        a.gameObject.SetActive(true);
        Assert.Equal((Fix)10, a.Neighbours[0].NeighbourDistance);
    }

    [Fact]
    public void Gizmos_DrawOneLinePerLinkAtHeightZeroPointTwo()
    {
        WayPointComponent a = Point("A", new Vector3(1, 3, 1));
        a.connect(Point("B", new Vector3(4, 7, 5)));
        a.connectCrossWall(Point("C", new Vector3(-2, 0, 0)));
        Host.DrawGizmos();

        Assert.Equal(2, GL.lines.Count);
        // Lines are drawn at height 0.2 whatever the points' own heights (3 and 7), in link order:
        // direct links yellow, cross-wall links red.
        Assert.Equal(new Vector3(1, 0.2f, 1), GL.lines[0].start);
        Assert.Equal(new Vector3(4, 0.2f, 5), GL.lines[0].end);
        Assert.Equal(Color.yellow, GL.lines[0].color);
        Assert.Equal(new Vector3(-2, 0.2f, 0), GL.lines[1].end);
        Assert.Equal(Color.red, GL.lines[1].color);
        // Drawn through the shipped material.
        Material material = (Material)typeof(WayPointComponent).GetField("LineMaterial", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(a);
        Assert.Equal("EditorLine", material.name);
    }

    [Fact]
    public void SceneInfoConfig_HoldsIntersections()
    {
        SceneInfoConfig config = Make("Map", null, Vector3.zero).AddComponent<SceneInfoConfig>();
        SceneIntersectionConfig cross = new SceneIntersectionConfig();
        cross.InterPtName = "Cross01";
        cross.InterPtPosition = new FixVec2(12, 8);
        cross.InterPtFaceList.addPath(new FixVec2(1, 0));
        cross.InterPtFaceList.addPath(new FixVec2(0, -1));
        cross.NeighbourList.Add(new WayPointNeighbour { NeighbourName = "Cross02", NeighbourDistance = 6 });
        config.addIntersetionPt(cross);
        // A default intersection is kept as well, with an empty neighbour list, not null.
        config.addIntersetionPt(new SceneIntersectionConfig());

        Assert.Equal(2, config.getDataCount());
        SceneIntersectionConfig first = config.getIntersetionPt(0);
        Assert.Equal(new FixVec2(12, 8), first.InterPtPosition);
        Assert.Equal(2, first.InterPtFaceList.getPathCount());
        Assert.Equal(new FixVec2(0, -1), first.InterPtFaceList.getPathById(1));
        Assert.Equal("Cross02", first.NeighbourList[0].NeighbourName);
        Assert.Empty(config.getIntersetionPt(1).NeighbourList);

        config.clearIntersetionPt();
        Assert.Equal(0, config.getDataCount());
        // Out-of-range indexes throw ArgumentOutOfRangeException once the list is cleared.
        Assert.Throws<ArgumentOutOfRangeException>(() => config.getIntersetionPt(0));
    }
}
