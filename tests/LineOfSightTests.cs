/*
 * Tests LineOfSightView, which on each frame writes a six-vertex strip into its object's
 * MeshFilter mesh. The strip runs along two rays at x = ±0.1 from the shot height forward to 13.9.
 * A ray stops 0.1 short of any box it meets, while boxes on the role layer let it through. A fresh
 * shooter is built for every test. Further tests cover the triangle the view builds from its owner
 * to both shot points, and a list that keeps exactly its capacity.
 */
using Assets.Plugins.FieldOfView.Scripts;
using DALRITRO.Basic.FixNum;
using Plugins.Collision.SeparatingAxis;
using UnityEngine;
using Xunit;

public class LineOfSightTests : SceneTest
{
    readonly GameObject mShooter;
    readonly LineOfSightView mView;

    public LineOfSightTests()
    {
        // The base constructor has already cleared the scene, so each test gets its own shooter at
        // the origin.
        mShooter = new GameObject("Shooter", typeof(MeshFilter));
        mView = mShooter.AddComponent<LineOfSightView>();
        mView.ShotPosition = new Vector3(0, 1, 0);
    }

    static GameObject Box(Vector3 position, Vector3 size)
    {
        GameObject box = Make("Box", null, position, typeof(BoxCollider));
        box.GetComponent<BoxCollider>().size = size;
        return box;
    }

    Vector3[] Strip()
    {
        // One frame lets the view rebuild the mesh before its vertices are read.
        Host.Frame(0.02f);
        return mShooter.GetComponent<MeshFilter>().mesh.vertices;
    }

    [Fact]
    public void AttackLine_StopsShortOfSceneryAndPassesRoles()
    {
        Vector3[] open = Strip();
        Assert.Equal(6, open.Length);
        // The six indices run in order, making two triangles from the strip.
        Assert.Equal(new[] { 0, 1, 2, 3, 4, 5 }, mShooter.GetComponent<MeshFilter>().mesh.triangles);
        Near(new Vector3(-0.1f, 1, 0), open[0]);
        Near(new Vector3(-0.1f, 1, 13.9f), open[1]);
        Near(new Vector3(0.1f, 1, 13.9f), open[2]);
        Near(new Vector3(0.1f, 1, 0), open[5]);

        // The wall's near face is at z 5, so both rays end at 4.9.
        GameObject wall = Box(new Vector3(0, 1, 5.5f), new Vector3(4, 2, 1));
        Vector3[] blocked = Strip();
        Near(4.9f, blocked[1].z);
        Near(4.9f, blocked[2].z);

        // On layer 8, named role, the wall no longer blocks, and the rays reach 13.9 again.
        wall.layer = LayerMask.NameToLayer("role");
        Assert.Equal(8, wall.layer);
        Near(13.9f, Strip()[1].z);
    }

    [Fact]
    public void AttackLine_ShortensOnlyTheRayThatHits()
    {
        // A post on the right-hand (+x) ray only.
        GameObject post = Box(new Vector3(0.15f, 1, 3.5f), new Vector3(0.15f, 2, 1));
        Vector3[] strip = Strip();
        Near(13.9f, strip[1].z);
        Near(2.9f, strip[2].z);

        // With the first ray blocked right at its start, the second is still pulled back along
        // its own direction.
        post.transform.position = new Vector3(-0.15f, 1, 0.5f);
        strip = Strip();
        Near(0, strip[1].z);
        Near(13.9f, strip[2].z);
    }

    [Fact]
    public void AttackLine_TurnsWithTheObject()
    {
        mShooter.transform.eulerAngles = new Vector3(0, 90, 0);
        // The box's near face is at world x 5, straight ahead of the turned shooter.
        Box(new Vector3(5.5f, 1, 0), new Vector3(1, 2, 4));
        Vector3[] strip = Strip();
        // The strip is in local space, where forward is still +z.
        Near(new Vector3(-0.1f, 1, 4.9f), strip[1]);
        Near(new Vector3(0.1f, 1, 4.9f), strip[2]);
        Assert.Equal(-1, LayerMask.NameToLayer("nothing"));
    }

    [Fact]
    public void RayStartPolygon_JoinsTheOwnerToBothShotPoints()
    {
        // The owner point (0,-2) comes first, then the shot points at x -0.1 and 0.1. They sit at
        // ground y 0, so the bounds span a height of 2 and start at x -0.1.
        Polygon start = mView.getRayStartPolygon(new FixVec2(0, -2));
        Assert.Equal(3, start.Points.Count);
        Assert.Equal(new FixVec2(0, -2), start.Points[0]);
        Assert.Equal(FixHelper.Float2Fix(-0.1f), start.Points[1].X);
        Assert.Equal(FixHelper.Float2Fix(0.1f), start.Points[2].X);
        Assert.Equal(3, start.Edges.Count);
        Assert.Equal((Fix)2, start.Bounds.Height);
        Assert.Equal(FixHelper.Float2Fix(-0.1f), start.Bounds.X);
    }

    [Fact]
    public void FixSizeRayDataList_KeepsExactlyItsCapacity()
    {
        // The list is filled on creation: Count equals the capacity of 3.
        FixSizeRayDataList list = new FixSizeRayDataList(3);
        Assert.Equal(3, list.Count);
        RayData first = list[0];
        // Shrinking keeps the first entry as the same instance, and growing adds non-null entries
        // after it.
        list.UpdateCapacity(1);
        Assert.Same(first, Assert.Single(list));
        list.UpdateCapacity(4);
        Assert.Equal(4, list.Count);
        Assert.Equal(4, list.Capacity);
        Assert.Same(first, list[0]);
        Assert.All(list, r => Assert.NotNull(r));
    }
}
