/*
 * Runs fixed-point 2D collision tests between circles and polygons; polygons built from Unity
 * vectors use the x/z plane. Polygon stores its vertices, unit edge directions with parallel
 * duplicates dropped, an averaged center and an axis-aligned bounding rectangle. BuildEdges and
 * updateBounds fill these after the vertices are set. SeparatingAxisChecker reads those members in
 * two ways. sightCollision returns a yes/no answer from separating-axis projections, while
 * walkCollision treats the source as a circle and returns per-contact edge and distance data.
 * Shape holds the shared center, bounds and type tag that both dispatchers switch on.
 */
using System;
using System.Collections.Generic;
using DALRITRO.Basic.FixNum;
using Assets.Plugins.SC.Basic.FixNum;

namespace Plugins.Collision.SeparatingAxis
{
    /// <summary>
    /// Vertices are kept in order: consecutive points, plus the last-to-first pair, form the sides
    /// that BuildEdges and the collision checks walk.
    /// </summary>
    [Serializable]
    public class Polygon : Shape
    {
        [UnityEngine.SerializeField]
        public List<FixVec2> Points = new List<FixVec2>();

        /// <summary>
        /// Unit direction of each side. A side parallel to one already stored, including one
        /// pointing the opposite way, is left out, so each direction yields one projection axis.
        /// </summary>
        [UnityEngine.SerializeField]
        List<FixVec2> edges = new List<FixVec2>();

        public Polygon()
        {
            // The dispatchers in SeparatingAxisChecker pick the collision routine by this tag and
            // cast on it, so it must match the concrete type.
            ShapeType = ShapeType.Polygon;
        }

        /// <summary>
        /// Does nothing, so points, edges and center stay where the last builder put them.
        /// </summary>
        public override void updatePosition(FixVec2 pos)
        {

        }

        /// <summary>
        /// Resets mCenter as well as both lists. BuildEdges adds into mCenter and edges without
        /// clearing them, so every builder calls this first.
        /// </summary>
        public void clear()
        {
            Points.Clear();
            edges.Clear();
            mCenter = FixVec2.Zero;
            mBounds = FixRect.Empty;
        }

        public void createWithStartAndEnd(UnityEngine.Vector3 start, UnityEngine.Vector3 end)
        {
            clear();

            // The x and z components form the 2D plane and y is ignored. Any two opposite corners
            // work: start (4,0,1) and end (1,0,3) give X=1, Y=1, Width=3, Height=2.
            mBounds.X = FixHelper.Float2Fix(Math.Min(start.x, end.x));
            mBounds.Y = FixHelper.Float2Fix(Math.Min(start.z, end.z));
            mBounds.Width = FixHelper.Float2Fix(Math.Abs(end.x - start.x));
            mBounds.Height = FixHelper.Float2Fix(Math.Abs(end.z - start.z));

            // The corners go around from the minimum corner, so the sides close into a loop.
            // Bounds were set directly above, so updateBounds is not called.
            Points.Add(new FixVec2(Bounds.X, Bounds.Y));
            Points.Add(new FixVec2(Bounds.X + Bounds.Width, Bounds.Y));
            Points.Add(new FixVec2(Bounds.X + Bounds.Width, Bounds.Y + Bounds.Height));
            Points.Add(new FixVec2(Bounds.X, Bounds.Y + Bounds.Height));

            BuildEdges();
        }

        /// <summary>
        /// With two points, BuildEdges sees p1→p2 and p2→p1, which are parallel, so the polygon is
        /// a segment with a single edge.
        /// </summary>
        public void initWithPoints(FixVec2 p1, FixVec2 p2)
        {
            clear();

            Points.Add(p1);
            Points.Add(p2);

            BuildEdges();
            updateBounds();
        }

        public void initWithPoints(FixVec2 p1, FixVec2 p2, FixVec2 p3)
        {
            clear();

            Points.Add(p1);
            Points.Add(p2);
            Points.Add(p3);

            BuildEdges();
            updateBounds();
        }

        public void initWithPoints(FixVec2 p1, FixVec2 p2, FixVec2 p3, FixVec2 p4)
        {
            clear();

            Points.Add(p1);
            Points.Add(p2);
            Points.Add(p3);
            Points.Add(p4);

            BuildEdges();
            updateBounds();
        }

        public void createWithPoints(UnityEngine.Vector3 p1, UnityEngine.Vector3 p2, UnityEngine.Vector3 p3, UnityEngine.Vector3 p4)
        {
            clear();

            // Uses the same x/z mapping as createWithStartAndEnd. The given order decides which
            // pairs become sides and therefore which axes are tested.
            Points.Add(new FixVec2(FixHelper.Float2Fix(p1.x), FixHelper.Float2Fix(p1.z)));
            Points.Add(new FixVec2(FixHelper.Float2Fix(p2.x), FixHelper.Float2Fix(p2.z)));
            Points.Add(new FixVec2(FixHelper.Float2Fix(p3.x), FixHelper.Float2Fix(p3.z)));
            Points.Add(new FixVec2(FixHelper.Float2Fix(p4.x), FixHelper.Float2Fix(p4.z)));         

            BuildEdges();
            updateBounds();
        }

        public void updateBounds()
        {
            // Starting from the opposite extremes lets the first point replace all four bounds.
            Fix minX = Fix.MaxValue, minY = Fix.MaxValue, maxX = Fix.MinValue, maxY = Fix.MinValue;

            for (int i = 0; i < Points.Count; i++)
            {
                if (Points[i].x < minX) minX = Points[i].x;
                if (Points[i].x > maxX) maxX = Points[i].x;
                if (Points[i].y < minY) minY = Points[i].y;
                if (Points[i].y > maxY) maxY = Points[i].y;
            }

            mBounds.X = minX;
            mBounds.Y = minY;
            // Example: points (1,2), (4,0) and (3,5) give X=1, Y=0, Width=3, Height=5.
            mBounds.Width = maxX - minX;
            mBounds.Height = maxY - minY;
        }

        public void BuildEdges()
        {
            FixVec2 p1;
            FixVec2 p2;

            // Side i runs from Points[i] to the next point; the last point wraps back to Points[0]
            // to close the loop.
            for (int i = 0; i < Points.Count; i++)
            {
                p1 = Points[i];
                if (i + 1 >= Points.Count)
                {
                    p2 = Points[0];
                }
                else
                {
                    p2 = Points[i + 1];
                }

                FixVec2 edge = p2 - p1;

                // Normalizing makes the edge normals unit length, which ProjectCircle relies on
                // because it adds the raw radius to the projected center.
                edge = edge.Normalize();

                bool isSame = false;

                for (int j = 0; j < edges.Count; j++)
                {
                    // A zero cross product means the directions are parallel or opposite, and such
                    // sides share one separating axis, so only the first is kept; a rectangle
                    // stores two edges.
                    if (edges[j].Cross(edge) == 0)
                    {
                        isSame = true;
                        break;
                    }
                }

                if (!isSame)
                    edges.Add(edge);

                // The center is the average of the vertices, not the area centroid: (0,0), (4,0),
                // (4,2) and (0,2) give (2,1).
                mCenter += p1;
            }

            // Requires at least one point, since the sum is divided by the count.
            mCenter /= Points.Count;
        }

        public List<FixVec2> Edges
        {
            get { return edges; }
        }
    }

    public class SeparatingAxisChecker
    {

        /// <summary>
        /// Contact data returned by walkCollision; Intersect is true whenever an entry was added.
        /// </summary>
        public class PolygonCollisionResult
        {
            public bool Intersect = false;
            public List<IntersetInfo> IntersetInfo = new List<IntersetInfo>();
        }

        /// <summary>
        /// IntersetEdge is an unnormalized direction along the contact. IntersetLength is a squared
        /// distance plus a small margin, or only the margin for two circles.
        /// </summary>
        public struct IntersetInfo
        {
            public FixVec2  IntersetEdge;
            public Fix      IntersetLength;
        }

        /// <summary>
        /// The source is cast to Circle in both branches, and any non-circle dest is cast to
        /// Polygon; a cast that does not fit gives null.
        /// </summary>
        public static PolygonCollisionResult walkCollision(Shape source,Shape dest)
        {
            if (dest.ShapeType == ShapeType.Circle)
            {
                return circleCircleCollisionNoSAT(source as Circle, dest as Circle);
            }
            else
            {
                return circlePolygonCollisionNoSAT(source as Circle, dest as Polygon);
            }
           
        }

        /// <summary>
        /// Covers all four type pairings. A polygon source with a circle dest swaps the arguments,
        /// because the circle test takes the circle first.
        /// </summary>
        public static bool sightCollision(Shape source, Shape dest)
        {
            if (source.ShapeType == ShapeType.Circle)
            {
                if (dest.ShapeType == ShapeType.Circle)
                {
                    return circleCircleCollisionSAT(source as Circle, dest as Circle);
                }
                else
                {
                    return circlePolygonCollisionSAT(source as Circle, dest as Polygon);
                }
            }
            else
            {
                if (dest.ShapeType == ShapeType.Circle)
                {
                    return circlePolygonCollisionSAT(dest as Circle, source as Polygon);
                }
                else
                {
                    return PolygonCollision(source as Polygon, dest as Polygon);
                }
            }

        }


        /// <summary>
        /// Returns the squared distance from pt to segment p1–p2, so callers compare it with a
        /// squared radius. t is pt's projection as a fraction of the segment; outside 0..1 the
        /// nearer endpoint is used. Example: pt (2,1), p1 (0,0), p2 (4,0) gives t = 8/16 = 0.5,
        /// nearest point (2,0), result 1.
        /// </summary>
        static Fix FindDistanceToSegment(FixVec2 pt, FixVec2 p1, FixVec2 p2)
        {
            Fix dx = p2.X - p1.X;
            Fix dy = p2.Y - p1.Y;
            // A zero-length segment would make the t denominator zero, so the distance to p1 is
            // returned instead.
            if ((dx == 0) && (dy == 0))
            {
                // It's a point not a line segment.
                dx = pt.X - p1.X;
                dy = pt.Y - p1.Y;
                return dx * dx + dy * dy; // Squared
            }

            // Calculate the t that minimizes the distance.
            Fix t = ((pt.X - p1.X) * dx + (pt.Y - p1.Y) * dy) / (dx * dx + dy * dy);
    // See if this represents one of the segment's
            // end points or a point in the middle.
            if (t < 0)
            {
                dx = pt.X - p1.X;
                dy = pt.Y - p1.Y;
            }
            else if (t > 1)
            {
                dx = pt.X - p2.X;
                dy = pt.Y - p2.Y;
            }
            else
            {
                FixVec2 near = new FixVec2(p1.X + t * dx, p1.Y + t * dy);
                dx = pt.X - near.X;
                dy = pt.Y - near.Y;
            }

            return dx * dx + dy * dy; // Squared
        }

        public static PolygonCollisionResult circleCircleCollisionNoSAT(Circle circleA, Circle circleB)
        {
            PolygonCollisionResult result = new PolygonCollisionResult();
            result.Intersect = false;

            // The offset runs from B's center to A's; squared values are compared so no square
            // root is needed.
            FixVec2 dis = circleA.Center - circleB.Center;

            Fix sumR = circleA.Radius + circleB.Radius;

            //求出两圆心之间的距离D
            Fix distanceSquared = dis.X * dis.X + dis.Y * dis.Y;


            // The test is strict, so circles that only touch, with distance exactly equal to the
            // radius sum, do not intersect.
            if (distanceSquared < sumR * sumR)
            {
                result.Intersect = true;
                
                IntersetInfo info = new IntersetInfo();

                // Perpendicular to the center offset and not normalized: dis (3,4) gives (4,-3).
                info.IntersetEdge = new FixVec2(dis.y, -dis.x);//切线

                // A fixed 1/1000 margin rather than a measured overlap.
                info.IntersetLength = Fix.Ratio(1, 1000);

                result.IntersetInfo.Add(info);
            }

            return result;
        }

        /// <summary>
        /// Same strict squared-distance test as circleCircleCollisionNoSAT, returning only the
        /// boolean.
        /// </summary>
        public static bool circleCircleCollisionSAT(Circle circleA, Circle circleB)
        {
            bool result = false;

            FixVec2 dis = circleA.Center - circleB.Center;

            Fix sumR = circleA.Radius + circleB.Radius;

            //求出两圆心之间的距离D
            Fix distanceSquared = dis.X * dis.X + dis.Y * dis.Y;

            if (distanceSquared < sumR*sumR)
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Each side is checked on its own, so a circle near a corner can add two entries.
        /// </summary>
        public static PolygonCollisionResult circlePolygonCollisionNoSAT(Circle circleA, Polygon polygonB)
        {
            PolygonCollisionResult result = new PolygonCollisionResult();
            result.Intersect = false;

            for (int i = 0; i < polygonB.Points.Count; i++)
            {
                // j wraps to 0 so the last point pairs with the first; a two-point polygon
                // therefore tests the same segment twice.
                int j = i + 1;
                if (j == polygonB.Points.Count) //与最后一个点相触
                {
                    j = 0;
                }

                Fix dis = FindDistanceToSegment(circleA.Center, polygonB.Points[i], polygonB.Points[j]);

                // Both sides of the comparison are squared, and <= counts touching as contact,
                // unlike the circle-circle test.
                if (dis <= circleA.RadiusSquared)
                {
                    IntersetInfo info = new IntersetInfo();

                    // Side vector from Points[j] back to Points[i], not normalized.
                    info.IntersetEdge = polygonB.Points[i] - polygonB.Points[j];

                    // Adding 1/1000 to the squared distance keeps the length above zero even when
                    // the center lies on the side.
                    info.IntersetLength = dis + Fix.Ratio(1, 1000);

                    result.IntersetInfo.Add(info);
                }
            }

            if (result.IntersetInfo.Count > 0) result.Intersect = true;

            return result;
        }

        /// <summary>
        /// Tests the polygon's edge normals first and stops at the first gap. It then tests the
        /// axis from the circle center to the nearest vertex; without it, a circle just beyond a
        /// corner overlaps on every edge normal and would count as colliding.
        /// </summary>
        public static bool circlePolygonCollisionSAT(Circle circleA, Polygon polygonB)
        {
            bool result = true;
            int edgeCount = polygonB.Edges.Count;
            FixVec2 edge;

            for (int i = 0; i < edgeCount; i++)
            {
                edge = polygonB.Edges[i];

                // Rotating the unit edge by 90 degrees gives its unit normal: edge (1,0) gives
                // axis (0,1).
                FixVec2 axis = new FixVec2(-edge.Y, edge.X);

                Fix minA = 0, minB = 0, maxA = 0, maxB = 0;

                ProjectCircle(axis, circleA, ref minA, ref maxA);
                ProjectPolygon(axis, polygonB, ref minB, ref maxB);

                // A positive interval distance is a gap on this axis, which proves the shapes are
                // apart.
                if (IntervalDistance(minA, maxA, minB, maxB) > 0)
                    result = false;

                if (!result) break;
            }

            if (result)
            {
                //圆与每个点最短距离最近的线段

                Fix dis = Fix.MaxValue;

                int mindisPoint = -1;

                // Compares squared lengths, which keeps the same nearest vertex without square
                // roots.
                for (int i = 0; i < polygonB.Points.Count; i++)
                {
                    FixVec2 link = circleA.Center - polygonB.Points[i];

                    Fix lengthSq = link.x * link.x + link.y * link.y;

                    if (lengthSq < dis)
                    {
                        dis = lengthSq;
                        mindisPoint = i;
                    }
                }

                // Points from the center toward the nearest vertex; it is normalized below so the
                // radius projects at full length.
                FixVec2 axis = polygonB.Points[mindisPoint] - circleA.Center;

                //轴投影
                axis = axis.Normalize();

                Fix minA = 0, minB = 0, maxA = 0, maxB = 0;
                ProjectCircle(axis, circleA, ref minA, ref maxA);
                ProjectPolygon(axis, polygonB, ref minB, ref maxB);

                if (IntervalDistance(minA, maxA, minB, maxB) > 0)
                    result = false;
            }

            return result;
        }

        public static bool PolygonCollision(Polygon polygonA, Polygon polygonB)
        {
            bool result = true;

            int edgeCountA = polygonA.Edges.Count;

            int edgeCountB = polygonB.Edges.Count;

            FixVec2 edge;
            // Indices below edgeCountA take A's edges and the rest take B's; any axis with a gap
            // ends the loop.
            for (int i = 0; i < edgeCountA + edgeCountB; i++)
            {
                if (i < edgeCountA)
                {
                    edge = polygonA.Edges[i];
                }
                else
                {
                    edge = polygonB.Edges[i - edgeCountA];
                }

                FixVec2 axis = new FixVec2(-edge.Y, edge.X);

                Fix minA = 0, minB = 0, maxA = 0, maxB = 0;

                ProjectPolygon( axis, polygonA, ref minA, ref maxA);
                ProjectPolygon( axis, polygonB, ref minB, ref maxB);

                // A zero distance means the projections only touch, which still counts as a
                // collision.
                if (IntervalDistance(minA, maxA, minB, maxB) > 0)
                    result = false;

                if (!result) break;
            }

            return result;
        }

        /// <summary>
        /// Returns the gap between two intervals on an axis, negative when they overlap. Example: A
        /// [0,3] and B [2,5] give 2 - 3 = -1, an overlap of 1; A [0,1] and B [2,5] give 1.
        /// </summary>
        public static Fix IntervalDistance(Fix minA, Fix maxA, Fix minB, Fix maxB)
        {
            if (minA < minB)
            {
                return minB - maxA;
            }
            else
            {
                return minA - maxB;
            }
        }

        /// <summary>
        /// The projected center plus and minus the radius matches the circle's extent only when the
        /// axis has unit length.
        /// </summary>
        public static void ProjectCircle(FixVec2 axis, Circle circle, ref Fix min, ref Fix max)
        {
            Fix circleDist = axis.Dot(circle.Center);

            min = circleDist;
            max = circleDist;

            min -= circle.Radius;
            max += circle.Radius;
        }

        /// <summary>
        /// Needs at least one point, since Points[0] seeds both min and max.
        /// </summary>
        public static void ProjectPolygon(FixVec2 axis, Polygon polygon, ref Fix min, ref Fix max)
        {
            Fix dotVal = axis.Dot(polygon.Points[0]);
            min = dotVal;
            max = dotVal;

            for (int i = 1; i < polygon.Points.Count; i++)
            {
                dotVal = polygon.Points[i].Dot(axis);
                // else-if is enough: min never exceeds max, so no value can be below min and above
                // max at once.
                if (dotVal < min)
                {
                    min = dotVal;
                }
                else if (dotVal > max)
                {
                    max = dotVal;
                }
            }
        }

    }

    /// <summary>
    /// Base type holding the center, bounds and type tag read by the collision checks; the fields
    /// are marked for Unity serialization.
    /// </summary>
    [Serializable]
    public class Shape
    {
        [UnityEngine.SerializeField]
        protected FixVec2 mCenter;

        [UnityEngine.SerializeField]
        protected FixRect mBounds;

        public Shape()
        {

        }

        public FixRect Bounds
        {
            get { return mBounds; }
        }

        /// <summary>
        /// Polygon builders recompute mCenter from the points, so a value set here is replaced on
        /// the next rebuild.
        /// </summary>
        public FixVec2 Center
        {
            get { return mCenter; }
            set { mCenter = value; }
        }

        /// <summary>
        /// Does nothing here, and Polygon overrides it with an empty body as well.
        /// </summary>
        public virtual void updatePosition(FixVec2 pos)
        {

        }

        /// <summary>
        /// Set by the concrete constructor; Polygon sets ShapeType.Polygon.
        /// </summary>
        public ShapeType ShapeType { get; set; }

    }
}
