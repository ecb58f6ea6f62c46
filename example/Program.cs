// The start: plays the engine's part (builds each scene from the project's classes through the
// stand-in, sets the serialized fields, feeds input, steps frames) and prints what each component
// did. The game's logic is all in src/.
using System;
using System.Reflection;
using System.Threading;
using Assets.Plugins.FieldOfView.Scripts;
using Assets.Plugins.MobaEditor.Scripts;
using Assets.Plugins.MobaEditor.Scripts.Controller;
using Assets.Plugins.MobaEditor.Scripts.Lightmap;
using Assets.Plugins.MobaEditor.Scripts.Waypoints;
using Assets.Target.App.Game.Utils;
using Assets.Target.Common.Controllers.UI;
using CyneTra;
using DALRITRO.Basic.FixNum;
using EvlaTor;
using Plugins.Collision.SeparatingAxis;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The scenarios run in the order Main calls them. Each one that builds GameObjects begins with
/// Host.Clear() before making its own camera and objects.
/// </summary>
static class Program
{
    static void Main()
    {
        FixedPoint();
        Collision();
        Simple();
        SceneInfo();
        WayPoints();
        LineOfSight();
        Effects();
        Actor();
        Lightmaps();
        UIButton();
        Console.WriteLine("done");
    }

    // As the engine's loader sets a serialized field, private or not.
    static void SetField(object target, string field, object value)
    {
        // GetField with these flags finds public and private instance fields declared on the
        // object's own type, but not private fields of a base class. If no field matches, GetField
        // returns null and SetValue throws. A value of the wrong type makes SetValue throw
        // ArgumentException.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }

    /// <summary>
    /// The parent is set before the world position, so the object ends at the given world point
    /// whatever the parent's transform is. A null parent keeps the object at the root.
    /// </summary>
    static GameObject Make(string name, Transform parent, Vector3 position, params Type[] components)
    {
        GameObject go = new GameObject(name, components);
        go.transform.SetParent(parent);
        go.transform.position = position;
        return go;
    }

    /// <summary>
    /// Tagging the object "MainCamera" is what lets Camera.main find this camera. The Euler angles
    /// are applied after creation, so (90, 0, 0) makes it look straight down.
    /// </summary>
    static Camera MainCamera(Vector3 position, Vector3 euler)
    {
        GameObject go = Make("Main Camera", null, position, typeof(Camera));
        go.tag = "MainCamera";
        go.transform.eulerAngles = euler;
        return go.GetComponent<Camera>();
    }

    /// <summary>
    /// Converts through float, whose value is raw / 65536, and prints at most four decimals with
    /// trailing zeros dropped; raw -81920 prints as "-1.25".
    /// </summary>
    static string F(Fix f)
    {
        return ((float)f).ToString("0.####");
    }

    static string F(FixVec2 v)
    {
        return "(" + F(v.X) + ", " + F(v.Y) + ")";
    }

    static void FixedPoint()
    {
        FixConst c = -1.5;
        Console.WriteLine("FixConst: -1.5 -> double " + (double)c + ", (int) " + (int)c + ", -1.25 ToString " + ((FixConst)(-1.25)).ToString() + ", to Fix raw " + ((Fix)c).Raw);
        Fix f = FixHelper.Float2Fix(-1.25f);
        Console.WriteLine("FixHelper.Float2Fix(-1.25) raw " + f.Raw + " -> " + F(f) + "; Vector3 (1.5, -2, 0.25) ToFix/ToNoneFix " + new Vector3(1.5f, -2, 0.25f).ToFix().ToNoneFix());
        Console.WriteLine("FixHelper packing: (1,0) -> " + FixHelper.EncodeNormalizedFixVec2(new FixVec2(1, 0)) + ", (0,1) -> " + FixHelper.EncodeNormalizedFixVec2(new FixVec2(0, 1))
            + ", decode 900 -> " + F(FixHelper.DecodeNormalizedFixVec2(900)) + ", +x yaw " + FixHelper.Vector3DirectionToYAngle(new Vector3(1, 0, 0))
            + ", euler of +x " + FixHelper.Vector3DirectionToEulerAngles(new Vector3(1, 0, 0)));
        // Fix.Ratio(3, 2) is raw 98304, exactly 1.5, so the circle at height 1 reaches y = -0.5
        // and crosses the line y = 0.
        Console.WriteLine("FixHelper geometry: Angle((1,0),(0,1)) " + F(new FixVec2(1, 0).Angle(new FixVec2(0, 1))) + ", Distance((0,0),(3,4)) " + F(FixHelper.Distance(FixVec2.Zero, new FixVec2(3, 4)))
            + ", CalcForward((0,0),(0,2)) " + F(FixHelper.CalcForward(FixVec2.Zero, new FixVec2(0, 2)))
            + ", CircleAndLine((0,1) r1.5, (-2,0)-(2,0)) " + FixHelper.CircleAndLine(new FixVec2(0, 1), Fix.Ratio(3, 2), new FixVec2(-2, 0), new FixVec2(2, 0)));
        FixHelper.UnitTest();
        Console.WriteLine("FixHelper.UnitTest: ran");
    }

    static void Collision()
    {
        Polygon box = new Polygon();
        // The start and end are given in 3D with y 0, and the printout labels the corners
        // (0,0)-(4,2), so the polygon's y is taken from world z.
        box.createWithStartAndEnd(new Vector3(0, 0, 0), new Vector3(4, 0, 2));
        Circle circle = new Circle();
        // The centre is exactly 1 to the right of the box's right edge x = 4, and the radius is 1,
        // so both checks meet the touching case.
        circle.Center = new FixVec2(5, 1);
        circle.Radius = 1;
        SeparatingAxisChecker.PolygonCollisionResult walk = SeparatingAxisChecker.walkCollision(circle, box);
        Console.WriteLine("Collision: box (0,0)-(4,2) centre " + F(box.Center) + ", " + box.Edges.Count + " edges; circle at (5,1) r1 walk hit " + walk.Intersect
            + " (" + walk.IntersetInfo.Count + " edge), sight hit " + SeparatingAxisChecker.sightCollision(circle, box));
        // Ratio truncates here, so the centre is raw (314572, 183500), just under (4.8, 2.8).
        // Measured from each side, the circle overlaps the box's extent: 4.8 - 1 < 4 and 2.8 - 1 <
        // 2. Yet its distance to the corner (4, 2) is about 1.13, more than the radius, which
        // makes this the corner case for a separating-axis test.
        circle.Center = new FixVec2(Fix.Ratio(48, 10), Fix.Ratio(28, 10));
        Console.WriteLine("Collision: circle off the corner at (4.8,2.8) sight hit " + SeparatingAxisChecker.sightCollision(circle, box));
    }

    static void Simple()
    {
        Host.Clear();
        // A top-down camera 10 above the origin; orthographic at first so the later switch to
        // perspective shows how the target's placement depends on projection.
        Camera camera = MainCamera(new Vector3(0, 10, 0), new Vector3(90, 0, 0));
        camera.orthographic = true;
        GameObject target = Make("Target", null, Vector3.zero);
        GameObject player = Make("Player", null, Vector3.zero);
        SimpleController controller = player.AddComponent<SimpleController>();
        SetField(controller, "_target", target.transform);
        Input.axes["Vertical"] = 1;
        // Three quarters of the screen width at half height, so the pointer is to the right of the
        // screen centre.
        Input.mousePosition = new Vector3(Screen.width * 0.75f, Screen.height / 2f, 0);
        Host.Frame(0.1f);
        Console.WriteLine("SimpleController: moved to " + player.transform.position + ", target " + target.transform.position + ", facing " + player.transform.forward);
        camera.orthographic = false;
        Host.Frame(0.1f);
        Console.WriteLine("SimpleController: perspective camera -> target " + target.transform.position);
    }

    static void SceneInfo()
    {
        Host.Clear();
        Camera camera = MainCamera(new Vector3(0, 10, 0), new Vector3(90, 0, 0));
        SceneInfoConfig config = Make("Map", null, Vector3.zero).AddComponent<SceneInfoConfig>();
        // One frame is stepped before anything is read, so the component's Start has run by the
        // time the camera is printed.
        Host.Frame(0.02f);
        Console.WriteLine("SceneInfoConfig: Start -> orthographic " + camera.orthographic + ", camera at " + camera.transform.position + " looking " + camera.transform.forward);
        Input.axes["Horizontal"] = 0.3f;
        Host.Frame(0.02f);
        Console.WriteLine("SceneInfoConfig: Horizontal 0.3 -> camera at " + camera.transform.position);
        config.changeCameraType(SceneInfoConfig.CameraType.Ortho);
        Console.WriteLine("SceneInfoConfig: changeCameraType(Ortho) -> orthographic " + camera.orthographic + ", size " + camera.orthographicSize);

        SceneIntersectionConfig cross = new SceneIntersectionConfig();
        cross.InterPtName = "Cross01";
        cross.InterPtPosition = new FixVec2(12, 8);
        cross.InterPtFaceList.addPath(new FixVec2(1, 0));
        // The int 6 converts through Fix's implicit operator to raw 393216.
        cross.NeighbourList.Add(new WayPointNeighbour { NeighbourName = "Cross02", NeighbourDistance = 6 });
        config.addIntersetionPt(cross);
        SceneIntersectionConfig first = config.getIntersetionPt(0);
        // The GridInfo takes its waypoint name from the stored neighbour, which shows that the
        // link read back through getIntersetionPt keeps its name.
        GridInfo grid = new GridInfo { nearestWayPointName = first.NeighbourList[0].NeighbourName };
        Console.WriteLine("SceneInfoConfig: " + config.getDataCount() + " intersection " + first.InterPtName + " at " + F(first.InterPtPosition) + ", face " + F(first.InterPtFaceList.getPathById(0))
            + ", neighbour " + first.NeighbourList[0].NeighbourName + " " + F(first.NeighbourList[0].NeighbourDistance) + "; GridInfo nearest " + grid.nearestWayPointName);
        config.clearIntersetionPt();
        Console.WriteLine("SceneInfoConfig: after clear " + config.getDataCount() + " intersections");
    }

    static void WayPoints()
    {
        Host.Clear();
        Transform root = Make("WayPoints", null, Vector3.zero).transform;
        WayPointComponent a = Make("A", root, new Vector3(0, 0, 0)).AddComponent<WayPointComponent>();
        // B sits 7 units up, so the printed distance shows whether height counts: on the XZ plane
        // it is 5 (a 3-4-5 triangle), while in 3D it would be about 8.6. C is 6 away either way.
        WayPointComponent b = Make("B", root, new Vector3(3, 7, 4)).AddComponent<WayPointComponent>();
        WayPointComponent c = Make("C", root, new Vector3(-6, 0, 0)).AddComponent<WayPointComponent>();
        a.connect(b);
        // A links to B twice, and B back to A, so the neighbour list shows how duplicate and
        // mutual links are kept.
        a.connect(b);
        b.connect(a);
        a.connect(c);
        // The same pair A-C gets a second link of the cross-wall type after the direct one, so the
        // printout shows which type and how many entries remain.
        a.connectCrossWall(c);
        a.updateOnSave();
        foreach (WayPointNeighbour n in a.Neighbours)
        {
            Console.WriteLine("WayPointComponent: A -> " + n.NeighbourName + " " + n.WayPointNeighbourType + " distance " + F(n.NeighbourDistance));
        }
        Host.DrawGizmos();
        foreach (GL.Line line in GL.lines)
        {
            // Colours are sorted by the green channel: Unity's yellow has green near 0.92 and red
            // has 0, so 0.5 splits them.
            Console.WriteLine("WayPointComponent gizmo: " + line.start + " -> " + line.end + " " + (line.color.g > 0.5f ? "yellow" : "red"));
        }
        a.clear();
        // B's count is printed too, to show whether clearing A also touches the links stored on B.
        Console.WriteLine("WayPointComponent: after A.clear, A has " + a.Neighbours.Count + " links, B has " + b.Neighbours.Count);
    }

    static void LineOfSight()
    {
        Host.Clear();
        // The MeshFilter is added first because the printed results are read from this filter's
        // mesh after each frame.
        GameObject shooter = new GameObject("Shooter", typeof(MeshFilter));
        LineOfSightView view = shooter.AddComponent<LineOfSightView>();
        view.ShotPosition = new Vector3(0, 1, 0);
        // The box is centred at z 5.5 with depth 1, so its near face is at z 5. Its height of 2
        // centred at y 1 spans y 0 to 2, which covers the shot height 1; its width spans x -2 to
        // 2.
        GameObject wall = Make("Wall", null, new Vector3(0, 1, 5.5f), typeof(BoxCollider));
        wall.GetComponent<BoxCollider>().size = new Vector3(4, 2, 1);
        Host.Frame(0.02f);
        Mesh mesh = shooter.GetComponent<MeshFilter>().mesh;
        Console.WriteLine("LineOfSightView: wall 5 ahead -> strip ends " + mesh.vertices[1] + " and " + mesh.vertices[2] + ", " + mesh.triangles.Length / 3 + " triangles");
        // The same wall, moved to the "role" layer, shows whether that layer is ignored by the
        // view's sight test.
        wall.layer = LayerMask.NameToLayer("role");
        Host.Frame(0.02f);
        Console.WriteLine("LineOfSightView: wall on layer role (" + wall.layer + ") -> strip ends " + mesh.vertices[1] + " and " + mesh.vertices[2]);
        Polygon start = view.getRayStartPolygon(new FixVec2(0, -1));
        Console.WriteLine("LineOfSightView.getRayStartPolygon((0,-1)): " + F(start.Points[0]) + " " + F(start.Points[1]) + " " + F(start.Points[2]) + ", bounds width " + F(start.Bounds.Width) + " height " + F(start.Bounds.Height));
    }

    static void Effects()
    {
        Host.Clear();
        FiniteTime timer = new FiniteTime();
        // Begins paused at 1.5 of a 4-unit run; Stop is then called so that isEnd and isRunning
        // can be compared before and after.
        timer.Start(4, 1.5f, true);
        Console.WriteLine("FiniteTime: started paused at 1.5 of 4 -> restTime " + timer.restTime + ", progress " + timer.progress + ", isEnd " + timer.isEnd);
        timer.Stop();
        Console.WriteLine("FiniteTime: stopped -> isEnd " + timer.isEnd + ", isRunning " + timer.isRunning);

        GameObject hero = Make("Hero", null, new Vector3(10, 0, 0), typeof(Animator));
        // The bone is two levels below the hero, under Hips, and its name differs in case from the
        // boneName set below, so the printed bone shows how the lookup matches names.
        Make("Hand_R", Make("Hips", hero.transform, new Vector3(10, 1, 0)).transform, new Vector3(10.5f, 1.2f, 0));
        RuntimeAnimatorController clips = new RuntimeAnimatorController();
        clips.animationClips = new[] { new AnimationClip { name = "attack", length = 1 } };
        hero.GetComponent<Animator>().runtimeAnimatorController = clips;

        GameObject fx = Make("AttackFx", null, Vector3.zero);
        // The child carries a particle system, a renderer and a legacy Animation, one of each kind
        // the effect can start and stop, and their playing flags are printed.
        GameObject particles = Make("Sparks", fx.transform, Vector3.zero, typeof(ParticleSystem), typeof(Renderer), typeof(Animation));
        // A named shared material, so that the colour change below can be checked on the
        // renderer's own material while the shared one is left apart.
        particles.GetComponent<Renderer>().sharedMaterial = new Material { name = "Sparks" };
        EffectBind bind = fx.AddComponent<EffectBind>();
        bind.bindType = BindType.follow;
        bind.boneName = "hand_r";
        bind.duration = 0.05f;
        EffectPlay play = hero.AddComponent<EffectPlay>();
        // This maps the clip name "attack", which matches the clip given to the Animator above, to
        // the effect's root transform.
        play["attack"] = fx.transform;
        Console.WriteLine("EffectPlay: clips " + string.Join(",", play.animationClips.Keys));
        play.Play("attack");
        Host.Frame(0.02f);
        ParticleSystem ps = particles.GetComponent<ParticleSystem>();
        Console.WriteLine("EffectPlay.Play(attack): state attack " + play.animator.GetCurrentAnimatorStateInfo(0).IsName("attack") + ", bone " + bind.bone.name + ", effect at " + fx.transform.position + ", particles playing " + ps.isPlaying + ", animation playing " + particles.GetComponent<Animation>().isPlaying);
        bind.SetColor(Color.red);
        Console.WriteLine("EffectBind.SetColor(red): material " + particles.GetComponent<Renderer>().material.color + " (shared copy kept apart), start colour " + ps.main.startColor.color);
        // The two 0.02 s frames add up to only 0.04 s, less than the 0.05 s duration, so this 80
        // ms real-time wait is what lets the duration lapse if it is timed by the clock.
        Thread.Sleep(80);
        Host.Frame(0.02f);
        Console.WriteLine("EffectBind: after its 0.05 s duration isEnd " + bind.isEnd + ", particles playing " + ps.isPlaying);
        // The effect is played again and stopped one frame later, before its duration can lapse,
        // so the printout shows what Stop itself does.
        play.Play("attack");
        Host.Frame(0.02f);
        play.Stop("attack");
        Console.WriteLine("EffectPlay.Stop(attack): particles playing " + ps.isPlaying + ", isEnd " + bind.isEnd);
    }

    static void Actor()
    {
        Host.Clear();
        GameObject soldier = new GameObject("Soldier", typeof(Animator));
        Animator animator = soldier.GetComponent<Animator>();
        // The animator's only clip is 0.5 s long. GetClipLength returns that for the name "none"
        // and 0 for any other name, which the WeaponSpeed printed below depends on.
        animator.runtimeAnimatorController = new RuntimeAnimatorController { animationClips = new[] { new AnimationClip { name = "none", length = 0.5f } } };
        ActorController actor = soldier.AddComponent<ActorController>();
        // MoveType and the other enums here have no members, so values exist only as int casts
        // like these, which C# allows for any int.
        actor.PushMoveParameter(-1, 0.5f, (MoveType)2, 3);
        Console.WriteLine("ActorController.PushMoveParameter(-1, 0.5, 2, 3): ForwardVelocity " + animator.GetFloat(Animator.StringToHash("ForwardVelocity")) + ", StrafeVelocity " + animator.GetFloat(Animator.StringToHash("StrafeVelocity"))
            + ", MoveType " + animator.GetInteger(Animator.StringToHash("MoveType")) + ", MoveSpeed " + animator.GetFloat(Animator.StringToHash("MoveSpeed")));
        actor.Dead((DeadType)1);
        actor.Damage((DamageType)2);
        actor.Reload((ReloadType)3);
        actor.UseItem((ItemType)4);
        Console.WriteLine("ActorController: IsDead " + animator.GetBool(Animator.StringToHash("IsDead")) + " DeadType " + animator.GetInteger(Animator.StringToHash("DeadType"))
            + ", DamageType " + animator.GetInteger(Animator.StringToHash("DamageType")) + ", ReloadType " + animator.GetInteger(Animator.StringToHash("ReloadType")) + ", ItemType " + animator.GetInteger(Animator.StringToHash("ItemType")));
        actor.WeaponFire(true, WeaponType.None, 0.25f);
        Console.WriteLine("ActorController.WeaponFire(on, None, 0.25) with a 0.5 s clip: WeaponSpeed " + animator.GetFloat(Animator.StringToHash("WeaponSpeed")));
        actor.WeaponFire(false);
        Console.WriteLine("ActorController.WeaponFire(off): WeaponType " + animator.GetInteger(Animator.StringToHash("WeaponType")) + ", WeaponSpeed " + animator.GetFloat(Animator.StringToHash("WeaponSpeed")));
        // The handlers are attached before SendMessage invokes the OnDamage and OnWeaponFire
        // methods by name, so the events have listeners when those methods run.
        actor.OnDamageEvent += t => Console.WriteLine("ActorController: animation event OnDamage raised OnDamageEvent(" + (int)t + ")");
        actor.OnWeaponFireEvent += t => Console.WriteLine("ActorController: animation event OnWeaponFire raised OnWeaponFireEvent(" + t + ")");
        soldier.SendMessage("OnDamage", 3);
        soldier.SendMessage("OnWeaponFire", 0);

        MuzzleContainer muzzle = soldier.AddComponent<MuzzleContainer>();
        muzzle.FixPosotion = new[] { 12, -4 };
        Console.WriteLine("MuzzleContainer: " + muzzle.FixPosotion[0] + ", " + muzzle.FixPosotion[1]);
    }

    static void Lightmaps()
    {
        Host.Clear();
        GameObject level = new GameObject("Level");
        Make("Floor", level.transform, Vector3.zero, typeof(Renderer));
        Make("plant", level.transform, Vector3.zero, typeof(Renderer));
        Make("Furniture_uncollision", Make("Furniture", level.transform, Vector3.zero, typeof(Renderer)).transform, Vector3.zero, typeof(Renderer));
        LightmapDataController controller = level.AddComponent<LightmapDataController>();
        // A single 512 x 512 texture at index 0, which every settings entry below refers to.
        controller.LightmapTextureList.Add(new Texture2D(512, 512) { name = "Lightmap-0" });
        for (int i = 0; i < 4; i++)
        {
            // Four entries with a 0.5 scale and x offsets of 0, 0.25, 0.5 and 0.75.
            controller.LightmapSettingDataList.Add(new LightmapSettingData { LightmapIndex = 0, LightmapOffsetScale = new Vector4(0.5f, 0.5f, i * 0.25f, 0) });
        }
        // Load is also called a second time, below, so the two returned strings can be compared.
        Console.WriteLine("LightmapDataController.Load: returned \"" + controller.Load() + "\"");
        // Passing true includes inactive renderers, so objects that Load switches off are still
        // listed with their active flag.
        foreach (Renderer r in level.GetComponentsInChildren<Renderer>(true))
        {
            Console.WriteLine("LightmapDataController: " + r.name + " index " + r.lightmapIndex + " scale-offset " + r.lightmapScaleOffset + " static batch " + r.isPartOfStaticBatch + " active " + r.gameObject.activeSelf);
        }
        Console.WriteLine("LightmapDataController: scene lightmaps " + LightmapSettings.lightmaps.Length + " (" + LightmapSettings.lightmaps[0].lightmapColor.name + "), second Load returned \"" + controller.Load() + "\"");
        LightmapManager.Instance.CurrentController = controller;
        Console.WriteLine("LightmapManager: current " + LightmapManager.Instance.CurrentController.name);
        LightmapManager.Instance.Clear();
        Console.WriteLine("LightmapManager: after Clear " + (LightmapManager.Instance.CurrentController == null ? "none" : "set"));

        LoadSkyBox sky = new GameObject("Sky").AddComponent<LoadSkyBox>();
        // m_Skybox is set by reflection, as the loader would set a serialized private field,
        // before Load reads it.
        SetField(sky, "m_Skybox", new Material { name = "NightSky" });
        sky.Load();
        Console.WriteLine("LoadSkyBox.Load: skybox " + RenderSettings.skybox.name);
    }

    static PointerEventData Pointer(float x, float y)
    {
        return new PointerEventData { button = PointerEventData.InputButton.Left, position = new Vector2(x, y) };
    }

    static void UIButton()
    {
        // Every value of ButtonMode runs the same script in a fresh scene, so the outputs differ
        // only by mode.
        foreach (AdvancedButton.ButtonMode mode in Enum.GetValues(typeof(AdvancedButton.ButtonMode)))
        {
            Host.Clear();
            Transform canvas = Make("Canvas", null, Vector3.zero, typeof(RectTransform), typeof(Canvas)).transform;
            GameObject go = Make("Button", canvas, new Vector3(200, 150, 0), typeof(RectTransform));
            RectTransform parentRT = (RectTransform)go.transform;
            AdvancedButton button = go.AddComponent<AdvancedButton>();
            button.Mode = mode;
            // The press below at x 220 is 20 from the button's centre at 200, between the core
            // radius 10 and the range radius 50. The drag to 230 stays within 50 of both the
            // centre and the press point. The drag to 300 is 100 from the centre and 80 from the
            // press point, beyond the range radius either way.
            button.CoreRadius = 10;
            button.RangeRadius = 50;
            button.ParentRT = parentRT;
            button.PressOnce = false;
            button.BgEnableRT = (RectTransform)Make("BgEnable", parentRT, parentRT.position, typeof(RectTransform)).transform;
            button.BgDisableRT = (RectTransform)Make("BgDisable", parentRT, parentRT.position, typeof(RectTransform)).transform;
            button.BgHaloRT = (RectTransform)Make("BgHalo", parentRT, parentRT.position, typeof(RectTransform)).transform;
            button.DragInsideRT = (RectTransform)Make("DragInside", parentRT, parentRT.position, typeof(RectTransform)).transform;
            button.DragOutsideRT = (RectTransform)Make("DragOutside", parentRT, parentRT.position, typeof(RectTransform)).transform;
            string name = "AdvancedButton " + mode + ": ";
            // name is declared inside the loop, so each mode's closures capture their own label.
            button.OnClickEvent.AddListener(() => Console.WriteLine(name + "click"));
            button.OnPointerDownEvent.AddListener(() => Console.WriteLine(name + "pointer down"));
            button.OnPointerUpEvent.AddListener(() => Console.WriteLine(name + "pointer up"));
            button.OnPressEvent.AddListener(() => Console.WriteLine(name + "press"));
            button.OnAxisEvent.AddListener((axis, strength) => Console.WriteLine(name + "axis " + axis + " strength " + strength.ToString("0.##") + ", inner stick " + button.DragInsideRT.anchoredPosition + " shown " + button.DragInsideRT.gameObject.activeSelf
                + ", outer stick " + button.DragOutsideRT.anchoredPosition + " shown " + button.DragOutsideRT.gameObject.activeSelf + ", background " + button.BgEnableRT.anchoredPosition));
            Host.Frame(0.02f);
            Console.WriteLine(name + "started, IsEnable " + button.IsEnable);

            button.OnPointerDown(Pointer(220, 150));
            Console.WriteLine(name + "halo " + button.BgHaloRT.gameObject.activeSelf + ", background " + button.BgEnableRT.gameObject.activeSelf + " at " + button.BgEnableRT.anchoredPosition + ", inner stick " + button.DragInsideRT.anchoredPosition);
            // Three 0.1 s frames hold the button down for 0.3 s before any drag. With PressOnce
            // false, this gives a held press the chance to fire its event.
            Host.Frame(0.1f);
            Host.Frame(0.1f);
            Host.Frame(0.1f);
            button.OnBeginDrag(Pointer(220, 150));
            button.OnDrag(Pointer(230, 150));
            Host.Frame(0.02f);
            button.OnDrag(Pointer(300, 150));
            Host.Frame(0.02f);
            button.OnEndDrag(Pointer(300, 150));
            button.OnPointerUp(Pointer(300, 150));
            button.OnPointerClick(Pointer(300, 150));
            Host.Frame(0.02f);
            Console.WriteLine(name + "released, background " + button.BgEnableRT.anchoredPosition + " shown " + button.BgEnableRT.gameObject.activeSelf + ", inner stick " + button.DragInsideRT.anchoredPosition);
            // A second press and drag, with IsEnable turned off while still held, so the release
            // path runs on a disabled button.
            button.OnPointerDown(Pointer(220, 150));
            button.OnBeginDrag(Pointer(220, 150));
            button.OnDrag(Pointer(240, 150));
            button.IsEnable = false;
            Console.WriteLine(name + "disabled while held, then released");
            button.OnEndDrag(Pointer(240, 150));
            button.OnPointerUp(Pointer(240, 150));
            Host.Frame(0.25f);
            // The button is pressed again after disabling, and the CanvasGroup and background
            // flags are printed to show that this input is ignored.
            button.OnPointerDown(Pointer(220, 150));
            Console.WriteLine(name + "IsEnable off: CanvasGroup interactable " + go.GetComponent<CanvasGroup>().interactable + ", enabled background " + button.BgEnableRT.gameObject.activeSelf + ", disabled background " + button.BgDisableRT.gameObject.activeSelf + ", input ignored");
        }
    }
}
