/*
 * Tests scene components that read input or the main camera, plus level setup. SimpleController
 * moves a player along its facing and turns it toward the mouse projected onto the ground, and
 * SceneInfoConfig turns the main camera into a panning top-down preview.
 * LightmapDataController.Load copies baked lightmap textures and per-renderer settings onto a
 * level's renderers. LightmapManager holds the current controller, and LoadSkyBox sets the render
 * skybox. Input axes, mouse position and frames are driven by hand.
 */
using Assets.Plugins.MobaEditor.Scripts.Lightmap;
using Assets.Target.App.Game.Utils;
using UnityEngine;
using Xunit;

public class SceneTests : SceneTest
{
    static Camera MainCamera(Vector3 position, Vector3 euler)
    {
        GameObject go = Make("Main Camera", null, position, typeof(Camera));
        // Tagged MainCamera, the tag Unity's Camera.main looks for.
        go.tag = "MainCamera";
        go.transform.eulerAngles = euler;
        return go.GetComponent<Camera>();
    }

    [Fact]
    public void SimpleController_MovesAlongItsFacingAndTurnsToTheMouse()
    {
        Camera camera = MainCamera(new Vector3(0, 10, 0), new Vector3(90, 0, 0));
        camera.orthographic = true;
        GameObject target = Make("Target", null, Vector3.zero);
        GameObject player = Make("Player", null, new Vector3(0, 0, -3));
        SimpleController controller = player.AddComponent<SimpleController>();
        // Private fields are set by reflection, as a serialized scene would set them.
        SetField(controller, "_target", target.transform);
        SetField(controller, "_moveSpeed", 5f);
        Input.axes["Vertical"] = 1;
        Input.mousePosition = new Vector3(Screen.width, Screen.height / 2f, 0);
        // A 0.2 s frame at speed 5 gives a step of 1 along the facing, so the player goes from z
        // -3 to -2.
        Host.Frame(0.2f);

        // 1 along +z, then the mouse at the right edge is 5 * 16/9 along +x on the ground.
        Near(new Vector3(0, 0, -2), player.transform.position);
        Near(new Vector3(5 * 16 / 9f, 0, 0), target.transform.position);
        Assert.True(player.transform.forward.x > 0.9f);

        // The step goes along the facing it has after the first frame's turn.
        Transform t = player.transform;
        Vector3 expected = t.position + t.forward;
        Host.Frame(0.2f);
        Near(expected, t.position);

        // A perspective camera maps the mouse onto the ground as well.
        camera.orthographic = false;
        Host.Frame(0.2f);
        // From height 10, the right edge falls at 10 × tan(30°) × 16/9 ≈ 10.26 along x.
        Near(new Vector3(10 * (float)System.Math.Tan(System.Math.PI / 6) * 16 / 9f, 0, 0), target.transform.position);
    }

    [Fact]
    public void SceneInfoConfig_PreviewCameraLooksDownAndPans()
    {
        Camera camera = MainCamera(new Vector3(1, 10, 2), new Vector3(90, 0, 0));
        camera.orthographic = true;
        SceneInfoConfig config = Make("Map", null, Vector3.zero).AddComponent<SceneInfoConfig>();
        // The first frame switches the camera to perspective, lifts it to y 16 keeping x and z,
        // and points it straight down.
        Host.Frame(0.02f);
        Assert.False(camera.orthographic);
        Assert.Equal(new Vector3(1, 16, 2), camera.transform.position);
        Near(new Vector3(0, -1, 0), camera.transform.forward);

        Host.Frame(0.02f);
        Assert.Equal(new Vector3(1, 16, 2), camera.transform.position);
        // An axis of 0.1 still moves 0.5 in the frame, so the step length does not scale with the
        // axis value. Both axes at full strength split that 0.5 diagonally, 0.5/√2 on each.
        Input.axes["Horizontal"] = 0.1f;
        Host.Frame(0.02f);
        Near(new Vector3(1.5f, 16, 2), camera.transform.position);
        Input.axes["Horizontal"] = -1;
        Input.axes["Vertical"] = 1;
        Host.Frame(0.02f);
        Near(new Vector3(1.5f - 0.5f / Mathf.Sqrt(2), 16, 2 + 0.5f / Mathf.Sqrt(2)), camera.transform.position);

        // Switching to orthographic sets size 10; a second call, made while already orthographic,
        // keeps the size 3 set by hand.
        config.changeCameraType(SceneInfoConfig.CameraType.Ortho);
        Assert.True(camera.orthographic);
        Assert.Equal(10, camera.orthographicSize);
        camera.orthographicSize = 3;
        config.changeCameraType(SceneInfoConfig.CameraType.Ortho);
        Assert.Equal(3, camera.orthographicSize);
    }

    /// <summary>
    /// Builds five renderers in hierarchy order, with Furniture_uncollision inactive under
    /// Furniture. Each data entry i has lightmap index i % 2 and offset z of i, so the tests can
    /// tell which renderer got which entry.
    /// </summary>
    static LightmapDataController Level(int textures, int data)
    {
        GameObject level = new GameObject("Level");
        Make("Floor", level.transform, Vector3.zero, typeof(Renderer));
        Make("plant", level.transform, Vector3.zero, typeof(Renderer));
        GameObject furniture = Make("Furniture", level.transform, Vector3.zero, typeof(Renderer));
        Make("Furniture_uncollision", furniture.transform, Vector3.zero, typeof(Renderer)).SetActive(false);
        Make("Props", level.transform, Vector3.zero, typeof(Renderer));
        LightmapDataController controller = level.AddComponent<LightmapDataController>();
        for (int i = 0; i < textures; i++)
        {
            controller.LightmapTextureList.Add(new Texture2D(256, 256));
        }
        for (int i = 0; i < data; i++)
        {
            controller.LightmapSettingDataList.Add(new LightmapSettingData { LightmapIndex = i % 2, LightmapOffsetScale = new Vector4(1, 1, i, 0) });
        }
        return controller;
    }

    [Fact]
    public void LightmapDataController_LoadAppliesTheBakedDataOnce()
    {
        // An empty string means success, and both textures become lightmaps in order.
        LightmapDataController controller = Level(2, 5);
        Assert.Equal("", controller.Load());
        Assert.Equal(2, LightmapSettings.lightmaps.Length);
        Assert.Same(controller.LightmapTextureList[1], LightmapSettings.lightmaps[1].lightmapColor);

        // Inactive renderers are included, and entry i goes to the i-th renderer in hierarchy
        // order.
        Renderer[] renderers = controller.GetComponentsInChildren<Renderer>(true);
        Assert.Equal(new[] { "Floor", "plant", "Furniture", "Furniture_uncollision", "Props" }, System.Array.ConvertAll(renderers, r => r.name));
        for (int i = 0; i < renderers.Length; i++)
        {
            Assert.Equal(i % 2, renderers[i].lightmapIndex);
            Assert.Equal(i, renderers[i].lightmapScaleOffset.z);
        }
        // Only the first three are marked static-batched. The plant object is also switched off.
        Assert.Equal(new[] { true, true, true, false, false }, System.Array.ConvertAll(renderers, r => r.isPartOfStaticBatch));
        Assert.False(controller.transform.Find("plant").gameObject.activeSelf);
        Assert.True(controller.transform.Find("Furniture").gameObject.activeSelf);

        // A second Load returns success without setting the lightmaps again, so the array stays
        // empty.
        LightmapSettings.lightmaps = new LightmapData[0];
        Assert.Equal("", controller.Load());
        Assert.Empty(LightmapSettings.lightmaps);
    }

    [Fact]
    public void LightmapDataController_LoadReturnsAndLogsItsErrors()
    {
        string result = null;
        // With no textures, the returned error is the same text that went to the log.
        string log = Logged(() => result = Level(0, 5).Load());
        Assert.NotEqual("", result);
        Assert.Contains(result, log);

        Host.Clear();
        LightmapDataController noData = Level(1, 0);
        log = Logged(() => result = noData.Load());
        Assert.NotEqual("", result);
        Assert.Contains(result, log);
        // The single texture was applied before the missing data made the load fail.
        Assert.Single(LightmapSettings.lightmaps);

        Host.Clear();
        // Four entries against five renderers: the message names the renderer count (5), and no
        // renderer gets a lightmap index.
        LightmapDataController mismatch = Level(1, 4);
        log = Logged(() => result = mismatch.Load());
        Assert.Contains("(5)", result);
        Assert.Contains(result, log);
        Assert.Equal(-1, mismatch.GetComponentInChildren<Renderer>().lightmapIndex);
        // A failed load can be tried again.
        mismatch.LightmapSettingDataList.Add(new LightmapSettingData());
        Assert.Equal("", mismatch.Load());
    }

    [Fact]
    public void LightmapManager_HoldsTheCurrentController()
    {
        LightmapDataController controller = Level(1, 5);
        // The singleton keeps the controller until Clear resets it to null.
        LightmapManager.Instance.CurrentController = controller;
        Assert.Same(controller, LightmapManager.Instance.CurrentController);
        LightmapManager.Instance.Clear();
        Assert.Null(LightmapManager.Instance.CurrentController);
    }

    [Fact]
    public void LoadSkyBox_SetsItsMaterialOrLeavesTheSkybox()
    {
        Material night = new Material();
        RenderSettings.skybox = night;
        // With no material set, Load keeps the current skybox.
        new GameObject("Empty").AddComponent<LoadSkyBox>().Load();
        Assert.Same(night, RenderSettings.skybox);

        LoadSkyBox sky = new GameObject("Sky").AddComponent<LoadSkyBox>();
        Material day = new Material();
        SetField(sky, "m_Skybox", day);
        sky.Load();
        Assert.Same(day, RenderSettings.skybox);
    }
}
