/*
 * Tests three things: a timer, an effect component that plays the particle systems and animations
 * beneath it, and a component that ties animator states to nodes holding such effects. Each test
 * builds its objects with Make on a freshly cleared scene. Timer and EffectBind tests wait with
 * Thread.Sleep, so they depend on real elapsed time and check it with ranges. An effect only
 * changes playback state when Refesh is called, either directly or, in the EffectPlay test,
 * through frames run by Host.Frame.
 */
using System.Threading;
using CyneTra;
using EvlaTor;
using UnityEngine;
using Xunit;

public class EffectTests : SceneTest
{
    // An effect whose child holds a particle system (with its renderer) and an animation.
    static EffectBind Effect(out GameObject sparks)
    {
        GameObject fx = Make("Fx", null, Vector3.zero);
        // The particle system, renderer and animation all sit on one child at the origin, so every
        // effect assertion can read them from the sparks object handed back.
        sparks = Make("Sparks", fx.transform, Vector3.zero, typeof(ParticleSystem), typeof(Renderer), typeof(Animation));
        // The component is attached last, after its child and that child's components already
        // exist.
        return fx.AddComponent<EffectBind>();
    }

    [Fact]
    public void FiniteTime_RunsPausesAndEnds()
    {
        FiniteTime timer = new FiniteTime();
        // Limit 4 with 1.5 already passed, started paused: rest is 4 - 1.5 = 2.5 and progress is
        // 1.5 / 4 = 0.375.
        timer.Start(4, 1.5f, true);
        Assert.True(timer.isRunning && timer.isPause);
        Assert.Equal(2.5f, timer.restTime);
        Assert.Equal(0.375f, timer.progress);
        Assert.False(timer.isEnd);

        // About 30 ms of running should take rest from 2.5 to near 2.47; the lower bound of 2.3
        // leaves room for a slow scheduler.
        timer.Resume();
        Thread.Sleep(30);
        timer.Pause();
        float rest = timer.restTime;
        Assert.InRange(rest, 2.3f, 2.48f);
        // While paused no time accrues, so a later read must equal the earlier one exactly.
        Thread.Sleep(20);
        Assert.Equal(rest, timer.restTime);

        // Rest becomes 4 - 1 = 3, so Reset replaces the passed time and keeps the limit of 4.
        timer.Reset(1, true);
        Assert.Equal(3, timer.restTime);
        // Passed time 9 is already beyond the limit 4, so the timer reports ended at once.
        timer.Start(4, 9, true);
        Assert.True(timer.isEnd);

        // A 0.03 s limit, running: after 50 ms it has ended, and progress reads exactly 1 even
        // though more than the limit has passed.
        timer.Start(0.03f, 0, false);
        Assert.False(timer.isEnd);
        Thread.Sleep(50);
        Assert.True(timer.isEnd);
        Assert.Equal(1, timer.progress);

        // A stopped timer counts as ended as well as not running.
        timer.Stop();
        Assert.True(timer.isEnd);
        Assert.False(timer.isRunning);
    }

    [Fact]
    public void FiniteTime_NegativeLimitNeverEndsAndZeroHasEnded()
    {
        FiniteTime timer = new FiniteTime();
        // A negative limit reports rest -1 and progress 0 and never ends; a zero limit is ended
        // immediately.
        timer.Start(-1, 0, false);
        Assert.False(timer.isEnd);
        Assert.Equal(-1, timer.restTime);
        Assert.Equal(0, timer.progress);
        timer.Start(0, 0, false);
        Assert.True(timer.isEnd);

        // The run time of a timer that never ends is kept whole.
        timer.Start(-1, 2, false);
        timer.Pause();
        timer.Resume();
        // 2 was passed at the start; the upper bound of 2.5 allows for the short real time between
        // Start and this read.
        Assert.InRange(timer.passTime, 2, 2.5f);
    }

    [Fact]
    public void EffectBind_PlaysAfterItsDelayForItsDuration()
    {
        GameObject sparks;
        EffectBind effect = Effect(out sparks);
        ParticleSystem particles = sparks.GetComponent<ParticleSystem>();
        // Delay 30 ms, then play for 50 ms, raised by 1 and turned 45 degrees on y relative to the
        // target.
        effect.delay = 0.03f;
        effect.duration = 0.05f;
        effect.positionOffset = new Vector3(0, 1, 0);
        effect.rotateOffset = new Vector3(0, 45, 0);
        GameObject target = Make("Target", null, new Vector3(3, 0, 2));
        target.transform.eulerAngles = new Vector3(0, 90, 0);

        // Play places the effect straight away: target (3,0,2) plus the offset gives (3,1,2), and
        // yaw 90 + 45 gives 135.
        effect.Play(target.transform);
        Near(new Vector3(3, 1, 2), effect.transform.position);
        Near(135, effect.transform.eulerAngles.y);
        // Still inside the 30 ms delay, so Refesh must not start the particles yet.
        effect.Refesh();
        Assert.False(particles.isPlaying);

        // 40 ms is past the 30 ms delay, so this Refesh starts both the particle system and the
        // animation.
        Thread.Sleep(40);
        effect.Refesh();
        Assert.True(particles.isPlaying);
        Assert.True(sparks.GetComponent<Animation>().isPlaying);
        Assert.False(effect.isEnd);
        // bindType none places it once: it stays when the target moves.
        target.transform.position = Vector3.zero;
        effect.Refesh();
        Near(new Vector3(3, 1, 2), effect.transform.position);

        // About 100 ms has now passed, beyond delay plus duration (80 ms); Refesh ends the effect
        // and stops both parts.
        Thread.Sleep(60);
        effect.Refesh();
        Assert.True(effect.isEnd);
        Assert.False(particles.isPlaying || sparks.GetComponent<Animation>().isPlaying);
    }

    [Fact]
    public void EffectBind_FollowsItsBoneUntilStopped()
    {
        GameObject sparks;
        EffectBind effect = Effect(out sparks);
        // Follow mode with a bone name in lower case, while the bones below are named in other
        // cases.
        effect.bindType = BindType.follow;
        effect.boneName = "hand_r";
        effect.duration = 10;
        GameObject hero = Make("Hero", null, Vector3.zero);
        // The test expects this HAND_R, nested under Spine, which was attached first, rather than
        // the later direct child Hand_R at (9,9,9).
        GameObject bone = Make("HAND_R", Make("Spine", hero.transform, Vector3.zero).transform, new Vector3(1, 2, 3));
        Make("Hand_R", hero.transform, new Vector3(9, 9, 9));

        effect.Play(hero.transform);
        Assert.Same(bone.transform, effect.bone);
        effect.Refesh();
        Near(new Vector3(1, 2, 3), effect.transform.position);
        // The bone is a child of the hero, so moving the hero 5 along x takes the bone to (6,2,3),
        // and the effect follows on Refesh.
        hero.transform.position = new Vector3(5, 0, 0);
        effect.Refesh();
        Near(new Vector3(6, 2, 3), effect.transform.position);

        // Stop halts both parts and ends following: moving the hero back leaves the effect at
        // (6,2,3).
        effect.Stop();
        Assert.False(sparks.GetComponent<ParticleSystem>().isPlaying);
        Assert.False(sparks.GetComponent<Animation>().isPlaying);
        hero.transform.position = Vector3.zero;
        effect.Refesh();
        Near(new Vector3(6, 2, 3), effect.transform.position);

        // A bind type other than none and follow is not supported yet, and says so.
        effect.bindType = (BindType)2;
        effect.Play(hero.transform);
        // Logged captures console output while Refesh runs; any non-empty text passes.
        Assert.NotEqual("", Logged(effect.Refesh));
    }

    [Fact]
    public void EffectBind_SetColorTintsOwnMaterialsParticlesAndLaterTrails()
    {
        GameObject sparks;
        EffectBind effect = Effect(out sparks);
        // The renderer gets red through its own material while the shared material stays white, so
        // the shared asset is left untouched.
        Material shared = new Material();
        sparks.GetComponent<Renderer>().sharedMaterial = shared;
        // The trail is made after the component was attached and sits beside the sparks child, yet
        // SetColor still reaches it along with the sparks child's renderer and particles.
        GameObject trail = Make("Trail", effect.transform, Vector3.zero, typeof(TrailRenderer));

        effect.SetColor(Color.red);
        Assert.Equal(Color.red, sparks.GetComponent<Renderer>().material.color);
        Assert.Equal(Color.white, shared.color);
        Assert.Equal(Color.red, sparks.GetComponent<ParticleSystem>().main.startColor.color);
        Assert.Equal(Color.red, trail.GetComponent<TrailRenderer>().startColor);
        Assert.Equal(Color.red, trail.GetComponent<TrailRenderer>().endColor);
    }

    [Fact]
    public void EffectPlay_PlaysStatesAndTheirEffects()
    {
        GameObject hero = Make("Hero", null, new Vector3(2, 0, 0), typeof(Animator));
        AnimationClip attack = new AnimationClip { name = "attack", length = 1 };
        // Duplicate clips collapse: attack appears twice but the keys are attack then idle, in
        // first-seen order.
        hero.GetComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController { animationClips = new[] { attack, attack, new AnimationClip { name = "idle" } } };
        EffectPlay play = hero.AddComponent<EffectPlay>();
        Assert.Equal(new[] { "attack", "idle" }, play.animationClips.Keys);
        // A state starts with no node until one is assigned through the indexer.
        Assert.Null(play["idle"]);

        GameObject sparks;
        EffectBind effect = Effect(out sparks);
        Transform node = Make("Node", null, Vector3.zero).transform;
        effect.transform.SetParent(node);
        // The indexer maps a state name to a node; the effect placed under that node is what
        // Play("attack") drives.
        play["attack"] = node;
        // A node with no EffectBind beneath it, so playing idle starts no effect.
        play["idle"] = Make("Plain", null, Vector3.zero).transform;
        Assert.Same(node, play["attack"]);

        // Play switches the animator state and moves the effect to the hero's position (2,0,0).
        play.Play("attack");
        Assert.True(play.animator.GetCurrentAnimatorStateInfo(0).IsName("attack"));
        Near(new Vector3(2, 0, 0), effect.transform.position);
        // Frames run the effect's update, so the particles are playing after one frame.
        Host.Frame(0.02f);
        Assert.True(sparks.GetComponent<ParticleSystem>().isPlaying);
        // Its zero duration has run out by the next frame, and a second Play starts it again.
        Host.Frame(0.02f);
        Assert.False(sparks.GetComponent<ParticleSystem>().isPlaying);
        play.Play("attack");
        Host.Frame(0.02f);
        Assert.True(sparks.GetComponent<ParticleSystem>().isPlaying);

        // Stopping the state stops its node's effects at once, without a frame.
        play.Stop("attack");
        Assert.False(sparks.GetComponent<ParticleSystem>().isPlaying);

        // With attack's node cleared and the hero moved to (7,0,0), the effect stays at (2,0,0):
        // Play placed nothing, while the animator still changes state.
        play["attack"] = null;
        hero.transform.position = new Vector3(7, 0, 0);
        play.Play("attack");
        play.Play("idle");
        Near(new Vector3(2, 0, 0), effect.transform.position);
        Assert.True(play.animator.GetCurrentAnimatorStateInfo(0).IsName("idle"));
    }
}
