/*
 * Checks the fixed-point separating-axis code. It covers how Polygon builds its points, edge axes,
 * bounds and centre, and what SeparatingAxisChecker reports for circle-circle, circle-polygon and
 * polygon-polygon pairs. walkCollision returns a result with per-edge contact info, and
 * sightCollision a plain true or false. Box builds an axis-aligned box from two 3D corners: the x
 * and z of each corner become the 2D x and y, and the y values 0 and 5 play no part in any
 * assertion.
 */
using DALRITRO.Basic.FixNum;
using Plugins.Collision.SeparatingAxis;
using UnityEngine;
using Xunit;

public class CollisionTests
{
    static Circle MakeCircle(Fix x, Fix y, Fix radius)
    {
        Circle circle = new Circle();
        circle.Center = new FixVec2(x, y);
        circle.Radius = radius;
        return circle;
    }

    static Polygon Box(float x1, float z1, float x2, float z2)
    {
        Polygon box = new Polygon();
        box.createWithStartAndEnd(new Vector3(x1, 0, z1), new Vector3(x2, 5, z2));
        return box;
    }

    [Fact]
    public void Polygon_BuildsPointsEdgesBoundsAndCentre()
    {
        // Corners given high to low still give points starting at the lower corner,
        // counter-clockwise: (0, 0), (4, 0), (4, 2), (0, 2).
        Polygon box = Box(4, 2, 0, 0);
        Assert.Equal(new[] { new FixVec2(0, 0), new FixVec2(4, 0), new FixVec2(4, 2), new FixVec2(0, 2) }, box.Points);
        Assert.Equal(new FixVec2(0, 0), new FixVec2(box.Bounds.X, box.Bounds.Y));
        Assert.Equal(new FixVec2(4, 2), new FixVec2(box.Bounds.Width, box.Bounds.Height));
        // Parallel edges give one axis: a rectangle keeps two unit edges.
        Assert.Equal(new[] { new FixVec2(1, 0), new FixVec2(0, 1) }, box.Edges);
        // The centre is the mean of the four points, (2, 1).
        Assert.Equal(new FixVec2(2, 1), box.Center);

        Polygon polygon = new Polygon();
        // Two points give one edge and three points give three, with the triangle's centre (1, 1)
        // as the mean of its points; the square from (-1, -1) to (1, 1) drops to two axes again
        // and centres at zero.
        polygon.initWithPoints(new FixVec2(0, 0), new FixVec2(3, 0));
        Assert.Single(polygon.Edges);
        polygon.initWithPoints(new FixVec2(0, 0), new FixVec2(3, 0), new FixVec2(0, 3));
        Assert.Equal(3, polygon.Edges.Count);
        Assert.Equal(new FixVec2(1, 1), polygon.Center);
        polygon.initWithPoints(new FixVec2(-1, -1), new FixVec2(1, -1), new FixVec2(1, 1), new FixVec2(-1, 1));
        Assert.Equal(2, polygon.Edges.Count);
        Assert.Equal(FixVec2.Zero, polygon.Center);
        Assert.Equal(new FixVec2(-1, -1), new FixVec2(polygon.Bounds.X, polygon.Bounds.Y));

        // createWithPoints maps x and z the same way, giving a 2 by 6 box centred at (1, 3).
        polygon.createWithPoints(new Vector3(0, 0, 0), new Vector3(2, 0, 0), new Vector3(2, 0, 6), new Vector3(0, 0, 6));
        Assert.Equal(new FixVec2(1, 3), polygon.Center);
        Assert.Equal((Fix)6, polygon.Bounds.Height);

        // clear empties the points and edges and zeroes the centre; updateBounds over no points
        // leaves X at Fix.MaxValue.
        polygon.clear();
        Assert.Empty(polygon.Points);
        Assert.Empty(polygon.Edges);
        Assert.Equal(FixVec2.Zero, polygon.Center);
        polygon.updateBounds();
        Assert.Equal(Fix.MaxValue, polygon.Bounds.X);
    }

    [Fact]
    public void WalkCollision_CircleAgainstCircleNeedsStrictOverlap()
    {
        // Distance 5 against radii 3 + 3 = 6 overlaps; the reported edge (4, -3) lies at right
        // angles to the centre line (3, 4).
        SeparatingAxisChecker.PolygonCollisionResult hit = SeparatingAxisChecker.walkCollision(MakeCircle(3, 4, 3), MakeCircle(0, 0, 3));
        Assert.True(hit.Intersect);
        SeparatingAxisChecker.IntersetInfo info = Assert.Single(hit.IntersetInfo);
        Assert.Equal(new FixVec2(4, -3), info.IntersetEdge);
        Assert.Equal(Fix.Ratio(1, 1000), info.IntersetLength);

        // Radii 2 + 3 equal the distance 5 exactly, so touching is no hit and the info list stays
        // empty.
        SeparatingAxisChecker.PolygonCollisionResult touching = SeparatingAxisChecker.walkCollision(MakeCircle(3, 4, 2), MakeCircle(0, 0, 3));
        Assert.False(touching.Intersect);
        Assert.Empty(touching.IntersetInfo);
    }

    [Fact]
    public void WalkCollision_CircleAgainstPolygonReportsEachEdgeInReach()
    {
        Polygon box = Box(0, 0, 4, 2);
        // Touching the right edge counts.
        SeparatingAxisChecker.PolygonCollisionResult touch = SeparatingAxisChecker.walkCollision(MakeCircle(5, 1, 1), box);
        Assert.True(touch.Intersect);
        SeparatingAxisChecker.IntersetInfo info = Assert.Single(touch.IntersetInfo);
        Assert.Equal(new FixVec2(0, -2), info.IntersetEdge);
        Assert.Equal(1 + Fix.Ratio(1, 1000), info.IntersetLength);

        // Near a corner both edges that meet there are in reach.
        SeparatingAxisChecker.PolygonCollisionResult corner = SeparatingAxisChecker.walkCollision(MakeCircle(4, 2, 1), box);
        Assert.Equal(2, corner.IntersetInfo.Count);

        // At (6, 1) the gap to the box is 1, so there is no hit.
        Assert.False(SeparatingAxisChecker.walkCollision(MakeCircle(6, 1, 1), box).Intersect);
    }

    [Fact]
    public void SightCollision_SeparatesOnEdgeAndVertexAxes()
    {
        Polygon box = Box(0, 0, 4, 2);
        // Circles 3 apart: radii 2 + 2 overlap, while radii 1 + 2 only touch and give false.
        Assert.True(SeparatingAxisChecker.sightCollision(MakeCircle(0, 0, 2), MakeCircle(3, 0, 2)));
        Assert.False(SeparatingAxisChecker.sightCollision(MakeCircle(0, 0, 1), MakeCircle(3, 0, 2)));

        // At x = 4.5 with radius 1 the circle reaches 0.5 into the box; at x = 6 it stops 1 short.
        Assert.True(SeparatingAxisChecker.sightCollision(MakeCircle(Fix.Ratio(45, 10), 1, 1), box));
        Assert.False(SeparatingAxisChecker.sightCollision(MakeCircle(6, 1, 1), box));
        // Off the corner: every edge axis overlaps, only the nearest-vertex axis separates.
        Circle offCorner = MakeCircle(Fix.Ratio(48, 10), Fix.Ratio(28, 10), 1);
        Assert.False(SeparatingAxisChecker.sightCollision(offCorner, box));
        // At (4.6, 2.6) the corner (4, 2) is about 0.85 away, under the radius 1; at (4.8, 2.8) it
        // is about 1.13 away.
        Assert.True(SeparatingAxisChecker.sightCollision(MakeCircle(Fix.Ratio(46, 10), Fix.Ratio(26, 10), 1), box));
        // The arguments swapped give the same answers.
        Assert.False(SeparatingAxisChecker.sightCollision(box, offCorner));
        // A circle at (2, 3) with radius 2 reaches down to y = 1, inside the box's top at y = 2.
        Assert.True(SeparatingAxisChecker.sightCollision(box, MakeCircle(2, 3, 2)));

        // The two boxes share the square from (3, 1) to (4, 2); the box starting at x = 5 leaves a
        // gap of 1.
        Assert.True(SeparatingAxisChecker.sightCollision(box, Box(3, 1, 6, 5)));
        Assert.False(SeparatingAxisChecker.sightCollision(box, Box(5, 0, 6, 2)));
        Polygon triangle = new Polygon();
        // The triangle starts at x = 5, clear of the box's right side at x = 4 by 1.
        triangle.initWithPoints(new FixVec2(5, 0), new FixVec2(8, 0), new FixVec2(5, 3));
        Assert.False(SeparatingAxisChecker.sightCollision(triangle, box));
    }
}
