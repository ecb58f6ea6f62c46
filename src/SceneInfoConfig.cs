/*
 * Holds a map's editor data on a component: id, overall size, name, resource path, two spawn point
 * lists, two base rectangles and a private list of intersection points reached by index. When the
 * scene runs, it also drives the main camera. Start switches it to a top-down perspective view,
 * and Update pans it with the Horizontal and Vertical input axes.
 */
using Assets.Plugins.MobaEditor.Scripts;
using Assets.Plugins.MobaEditor.Scripts.Waypoints;
using Assets.Plugins.SC.Basic.FixNum;
using DALRITRO.Basic.FixNum;
using System;
using System.Collections.Generic;
using UnityEngine;

public class SceneInfoConfig : MonoBehaviour
{
    #region 数据
    [SerializeField]
    public int mMapId;//地图Id

    [SerializeField]
    public FixRect SceneSize;//地图整体大小

    [SerializeField]
    public string mSceneName;//地图名称

    [SerializeField]
    public string mScenePath;//地图资源路径

    [SerializeField]
    private List<FixVec3> mAttackerPositions;//进攻方出生点集合
    public List<FixVec3> AttackerPositions
    {
        get { return this.mAttackerPositions; }
        set { this.mAttackerPositions = value; }
    }

    [SerializeField]
    private List<FixVec3> mDefenderPositions;//守卫方出生点集合
    public List<FixVec3> DefenderPositions
    {
        get { return this.mDefenderPositions; }
        set { this.mDefenderPositions = value; }
    }

    [SerializeField]
    private FixRect mRoomRectA;//甲方基地大小   
    public FixRect RoomRectA
    {
        get { return this.mRoomRectA; }
        set { this.mRoomRectA = value; }
    }

    [SerializeField]
    private FixRect mRoomRectB;//乙方基地大小
    public FixRect RoomRectB
    {
        get { return this.mRoomRectB; }
        set { this.mRoomRectB = value; }
    }

    [SerializeField]
    private List<SceneIntersectionConfig> mIntersetionPtList = new List<SceneIntersectionConfig>();//交叉点集合

    #endregion

    #region 参数接口
    /// <summary>
    /// Plain list indexing: i must be below getDataCount(), or List&lt;T&gt; throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public SceneIntersectionConfig getIntersetionPt(int i)
    {
        return mIntersetionPtList[i];
    }

    public void addIntersetionPt(SceneIntersectionConfig elem)
    {
        mIntersetionPtList.Add(elem);
    }

    public void clearIntersetionPt()
    {
        mIntersetionPtList.Clear();
    }

    public int getDataCount()
    {
        return mIntersetionPtList.Count;
    }

    #endregion

    #region 摄像头视角数据
    /// <summary>
    /// Not serialized and starts as Ortho, so the Perspective request in Start differs and is
    /// applied.
    /// </summary>
    [NonSerialized]
    public CameraType mCameraType = CameraType.Ortho;//摄像头类型

    public enum CameraType
    {
        Perspective = 0,
        Ortho = 1,
    };
    #endregion

    void Start()
    {
        changeCameraType(CameraType.Perspective);
    }

    void Update()
    {
        Vector2 v = new Vector2();
        v.x = Input.GetAxis("Horizontal");
        v.y = Input.GetAxis("Vertical");
        // Normalizing and then halving moves the camera 0.5 units per frame in any direction,
        // regardless of frame time. For example, axes (1, 1) become about (0.35, 0.35). Axis x
        // pans world x and axis y pans world z.
        v.Normalize();
        v /= 2;
        if (v != Vector2.zero)
        {
            Vector3 p = Camera.main.transform.position;
            p.x += v.x;
            p.z += v.y;
            Camera.main.transform.position = p;
        }
    }

    void LButtonDown()
    {
        if (Input.GetMouseButton(0))
        {
            OnLButtonDown();
        }
    }

    protected void OnLButtonDown()
    {

    }

    public void changeCameraType(CameraType type)
    {
        // Returns early when the type is unchanged, so the camera is set up only on a real switch.
        if (mCameraType == type)
            return;

        mCameraType = type;
        switch (type)
        {
            case CameraType.Perspective:
                Camera.main.orthographic = false;
                Vector3 p = Camera.main.transform.position;
                // Perspective lifts the camera to height 16 and points it straight down. Ortho
                // keeps the height and shows 10 units above and below the center.
                p.y = 16;
                Camera.main.transform.position = p;
                Camera.main.transform.forward = Vector3.down;
                break;
            case CameraType.Ortho:
                Camera.main.orthographic = true;
                Camera.main.orthographicSize = 10;
                Camera.main.transform.forward = Vector3.down;
                break;
            default:
                break;
        }
    }
}//MonoBehaviour
