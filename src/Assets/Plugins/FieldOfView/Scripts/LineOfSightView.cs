/*
 * Draws a thin strip that starts at _ShotPosition and runs along the object's yaw, cut short where
 * physics geometry blocks it. On each LateUpdate, UpdateMesh moves two ray starts by lineWidth to
 * either side of forward and raycasts both against every layer except "role". GenerateMesh then
 * turns the two starts and two ends into a two-triangle quad in local space. The two RayData
 * objects are reused every frame and carry each ray's result from UpdateRaycast into GenerateMesh.
 * getRayStartPolygon builds a fixed-point XZ triangle from the same side offsets.
 */
using UnityEngine;
using System.Collections.Generic;

using DALRITRO.Basic.FixNum;
using Plugins.Collision.SeparatingAxis;

namespace Assets.Plugins.FieldOfView.Scripts
{
    public class LineOfSightView : MonoBehaviour
    {
        /// <summary>
        /// Maximum ray length in world units; a ray that hits nothing ends exactly this far from
        /// its start.
        /// </summary>
        public float Radius { get { return _radius; } set { _radius = value; } }
        private float _radius = 14;
        /// <summary>
        /// Each ray start is moved this far to one side of _ShotPosition, so the strip is twice
        /// this wide.
        /// </summary>
        private float lineWidth = 0.1f;

        public Vector3 ShotPosition { get { return _ShotPosition; } set { _ShotPosition = value; } }
        private Vector3 _ShotPosition;

        private RaycastHit _hit;

        private MeshFilter _meshFilter;
        private Mesh _mesh;

        private Vector3[] _verticesGPU;
        private Vector2[] _uvsGPU;
        private int[] _trianglesGPU;

        private List<Vector3> _vertices;
        private List<Vector2> _uvs;
        private List<int> _triangles;

        private RayData _first_rayData;
        private RayData _second_rayData;

        /// <summary>
        /// Both RayData objects exist before Awake, whose first UpdateMesh already needs them.
        /// </summary>
        public LineOfSightView()
        {
            _first_rayData = new RayData();
            _second_rayData = new RayData();
        }

        /// <summary>
        /// Needs a MeshFilter on the same GameObject; the mesh is filled once here so it is valid
        /// before the first frame.
        /// </summary>
        private void Awake()
        {
            _meshFilter = GetComponent<MeshFilter>();
            _mesh = new Mesh();
            _meshFilter.mesh = _mesh;

            _vertices = new List<Vector3>();
            _triangles = new List<int>();
            _uvs = new List<Vector2>();

            UpdateMesh();
        }

        /// <summary>
        /// Runs after all Update calls, so changes to the transform or ShotPosition made in the
        /// same frame show at once.
        /// </summary>
        private void LateUpdate()
        {
            UpdateMesh();
        }

        private void UpdateRaycast(RayData rayData)
        {
            // The inverted mask hits every layer except "role", so those colliders never stop a
            // ray.
            int mask = 1 << LayerMask.NameToLayer("role");
            mask = ~mask;
            rayData.m_hit = Physics.Raycast(rayData.m_start, rayData.m_direction, out _hit, _radius, mask);
            if (rayData.m_hit)
            {
                rayData.m_hitCollider = _hit.collider;
                rayData.m_end = _hit.point;
            }
            else
            {
                rayData.m_hitCollider = null;
                // With no hit the ray ends at full length, e.g. start (0,0,0), direction (0,0,1)
                // and radius 14 give (0,0,14).
                rayData.m_end = rayData.m_start + rayData.m_direction * _radius;
            }
        }

        /// <summary>
        /// The first point is ownerPosition and the other two are the ray start points, as (x, z)
        /// fixed-point pairs; BuildEdges and updateBounds are called after all three points are
        /// added.
        /// </summary>
        public Polygon getRayStartPolygon(FixVec2 ownerPosition)
        {
            // (-z, x) is forward turned 90 degrees in the XZ plane, and the second normal is its
            // opposite. With forward (0,0,1), SideOffset is (-0.1,0,0) and OtherSideOffset is
            // (0.1,0,0).
            Vector2 SegmentNormal = new Vector2(-(transform.forward.z), transform.forward.x);
            SegmentNormal = SegmentNormal.normalized * lineWidth;
            Vector3 SideOffset = new Vector3(SegmentNormal.x, 0, SegmentNormal.y);

            Vector2 OtherSegmentNormal = new Vector2(transform.forward.z, -(transform.forward.x));
            OtherSegmentNormal = OtherSegmentNormal.normalized * lineWidth;
            Vector3 OtherSideOffset = new Vector3(OtherSegmentNormal.x, 0, OtherSegmentNormal.y);

            Polygon polygon = new Polygon();
            polygon.Points.Add(ownerPosition);
            polygon.Points.Add(new FixVec2(FixHelper.Float2Fix(_ShotPosition.x + SideOffset.x), FixHelper.Float2Fix( _ShotPosition.z + SideOffset.z)));
            polygon.Points.Add(new FixVec2(FixHelper.Float2Fix(_ShotPosition.x + OtherSideOffset.x), FixHelper.Float2Fix( _ShotPosition.z + OtherSideOffset.z)));
            polygon.BuildEdges();
            polygon.updateBounds();

            return polygon;
        }

        private void UpdateMesh()
        {
            Vector2 SegmentNormal = new Vector2(-(transform.forward.z), transform.forward.x); 
            SegmentNormal = SegmentNormal.normalized * lineWidth;
            Vector3 SideOffset = new Vector3(SegmentNormal.x, 0, SegmentNormal.y);

            Vector2 OtherSegmentNormal = new Vector2(transform.forward.z, -(transform.forward.x));
            OtherSegmentNormal = OtherSegmentNormal.normalized * lineWidth;
            Vector3 OtherSideOffset = new Vector3(OtherSegmentNormal.x, 0, OtherSegmentNormal.y);

            // Both rays get the transform's yaw and _radius and are cast before the mesh is
            // rebuilt from their results.
            _first_rayData.SetData(_ShotPosition + SideOffset, transform.eulerAngles.y, _radius);
            _second_rayData.SetData(_ShotPosition + OtherSideOffset, transform.eulerAngles.y, _radius);
            UpdateRaycast(_first_rayData);
            UpdateRaycast(_second_rayData);
            GenerateMesh();
        }

        private void GenerateMesh()
        {
            //根据技能的~Shotposition修改了Mesh图形的绘制锚点再修改为mesh本地坐标,方便射线计算。而_ShotPosition用于计算射线的开始绘制锚点, 就是完整的攻击线图形，参与射线测试,然后再绘制射线图形
            _vertices.Clear();

            //修改射线的长度
            var diff = (_first_rayData.m_start - _first_rayData.m_end).normalized * 0.1f;
            // Example: start (-0.1,0,0) and end (-0.1,0,14) give diff (0,0,-0.1), so the local end
            // sits at z 13.9. If start and end coincide, normalized is a zero vector and the end
            // stays put.
            _first_rayData.m_endTransformed = transform.InverseTransformPoint(_first_rayData.m_end + diff);
            var diff2 = (_second_rayData.m_start - _second_rayData.m_end).normalized * 0.1f;
            _second_rayData.m_endTransformed = transform.InverseTransformPoint(_second_rayData.m_end + diff2);

            Vector3 _firstStartTransformed =  transform.InverseTransformPoint(_first_rayData.m_start);
            Vector3 _secondStartTransformed =  transform.InverseTransformPoint(_second_rayData.m_start);

            //设置mesh的顶点
            _vertices.Add(_firstStartTransformed);
            // Triangle one is first start, first end, second end; triangle two is first start,
            // second end, second start, covering the quad between the rays.
            _vertices.Add(_first_rayData.m_endTransformed);
            _vertices.Add(_second_rayData.m_endTransformed);
            _vertices.Add(_firstStartTransformed);
            _vertices.Add(_second_rayData.m_endTransformed);
            _vertices.Add(_secondStartTransformed);
            
            _triangles.Clear();
            _triangles.Add(0);
            _triangles.Add(1);
            _triangles.Add(2);
            _triangles.Add(3);
            _triangles.Add(4);
            _triangles.Add(5);

            _uvs.Clear();
            _uvs.Capacity = _vertices.Count;
            // U runs along the rays, 0 at the start and 1 at the end, and V across the strip, 0 on
            // the first ray and 1 on the second.
            _uvs.Add(new Vector2(0, 0));
            _uvs.Add(new Vector2(1, 0));
            _uvs.Add(new Vector2(1, 1));
            _uvs.Add(new Vector2(0, 0));
            _uvs.Add(new Vector2(1, 1));
            _uvs.Add(new Vector2(0, 1));

            // Vertices are set before triangles because Unity checks triangle indices against the
            // current vertex count.
            _mesh.Clear();

            _verticesGPU = _vertices.ToArray();
            _mesh.vertices = _verticesGPU;

            _trianglesGPU = _triangles.ToArray();
            _mesh.triangles = _trianglesGPU;

            _uvsGPU = _uvs.ToArray();
            _mesh.uv = _uvsGPU;

            _mesh.RecalculateNormals();
            _meshFilter.mesh = _mesh;
        }

    }
}
