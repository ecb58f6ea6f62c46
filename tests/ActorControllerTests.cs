/*
 * Drives an ActorController on a soldier whose Animator holds one clip, 0.5 long, and reads back
 * the parameters the controller writes into that Animator. The tests check four things. Move,
 * death, damage, reload and item calls land in named float, int and bool parameters. WeaponFire
 * sets a speed worked out from a fire interval. Nothing is written while the object is inactive.
 * Animation-event messages sent to the object come back out as the controller's typed events, each
 * carrying the number it was sent with.
 */
using System.Collections.Generic;
using Assets.Plugins.MobaEditor.Scripts.Controller;
using UnityEngine;
using Xunit;

public class ActorControllerTests : SceneTest
{
    readonly GameObject mSoldier;
    readonly Animator mAnimator;
    readonly ActorController mActor;

    /// <summary>
    /// Each test builds a fresh soldier; the single 0.5 clip is what the weapon-speed numbers below
    /// are measured against.
    /// </summary>
    public ActorControllerTests()
    {
        mSoldier = new GameObject("Soldier", typeof(Animator));
        mAnimator = mSoldier.GetComponent<Animator>();
        mAnimator.runtimeAnimatorController = new RuntimeAnimatorController { animationClips = new[] { new AnimationClip { name = "none", length = 0.5f } } };
        mActor = mSoldier.AddComponent<ActorController>();
    }

    float Float(string name) { return mAnimator.GetFloat(Animator.StringToHash(name)); }
    int Integer(string name) { return mAnimator.GetInteger(Animator.StringToHash(name)); }
    /// <summary>
    /// Trigger parameters are checked through GetBool.
    /// </summary>
    bool Trigger(string name) { return mAnimator.GetBool(Animator.StringToHash(name)); }

    [Fact]
    public void Parameters_ArePushedToTheAnimator()
    {
        // With forward positive, forward 1, strafe 0.5, move type 2 and speed 3 reach their four
        // parameters unchanged.
        mActor.PushMoveParameter(1, 0.5f, (MoveType)2, 3);
        Assert.Equal(1, Float("ForwardVelocity"));
        Assert.Equal(0.5f, Float("StrafeVelocity"));
        Assert.Equal(2, Integer("MoveType"));
        Assert.Equal(3, Float("MoveSpeed"));
        // Backward, the strafe sign flips.
        mActor.PushMoveParameter(-1, 0.5f, (MoveType)2, 3);
        Assert.Equal(-0.5f, Float("StrafeVelocity"));

        // Each call sets its own bool and stores its enum as an int: 1, 2, 3 and 4 for dead,
        // damage, reload and item.
        mActor.Dead((DeadType)1);
        mActor.Damage((DamageType)2);
        mActor.Reload((ReloadType)3);
        mActor.UseItem((ItemType)4);
        Assert.True(Trigger("IsDead") && Trigger("IsDamage") && Trigger("IsReload") && Trigger("UseItem"));
        Assert.Equal(new[] { 1, 2, 3, 4 }, new[] { Integer("DeadType"), Integer("DamageType"), Integer("ReloadType"), Integer("ItemType") });
    }

    [Fact]
    public void WeaponFire_ScalesTheClipToTheInterval()
    {
        // Interval 0.25 against the 0.5 clip gives speed 2, that is 0.5 / 0.25.
        mActor.WeaponFire(true, WeaponType.None, 0.25f);
        Assert.True(Trigger("WeaponFire"));
        Assert.Equal(2, Float("WeaponSpeed"));
        // Without an interval, the speed falls back to 1.
        mActor.WeaponFire(true, WeaponType.None);
        Assert.Equal(1, Float("WeaponSpeed"));
        // A type other than None is stored, and the speed stays 1 even with an interval.
        mActor.WeaponFire(true, (WeaponType)7, 0.25f);
        Assert.Equal(7, Integer("WeaponType"));
        Assert.Equal(1, Float("WeaponSpeed"));

        // WeaponFire(false) puts the type back to 0 and the speed back to 1 after a fire with
        // interval 0.1.
        mActor.WeaponFire(true, WeaponType.None, 0.1f);
        mActor.WeaponFire(false);
        Assert.Equal(0, Integer("WeaponType"));
        Assert.Equal(1, Float("WeaponSpeed"));
    }

    [Fact]
    public void Parameters_AreNotPushedWhileInactive()
    {
        // While the object is inactive no call reaches the animator: WeaponSpeed reads 0 rather
        // than 1, so not even the default speed is written.
        mSoldier.SetActive(false);
        mActor.PushMoveParameter(1, 1, (MoveType)1, 1);
        mActor.Dead((DeadType)1);
        mActor.WeaponFire(true, WeaponType.None, 0.25f);
        Assert.Equal(0, Float("ForwardVelocity"));
        Assert.False(Trigger("IsDead"));
        Assert.Equal(0, Float("WeaponSpeed"));
    }

    [Fact]
    public void AnimationEvents_RaiseTypedEvents()
    {
        List<string> raised = new List<string>();
        mActor.OnDeathEndEvent += t => raised.Add("DeathEnd " + (int)t);
        mActor.OnDamageEvent += t => raised.Add("Damage " + (int)t);
        mActor.OnReloadEndEvent += t => raised.Add("ReloadEnd " + (int)t);
        mActor.OnBeginItemEvent += t => raised.Add("BeginItem " + (int)t);
        mActor.OnUseItemEvent += t => raised.Add("UseItem " + (int)t);
        mActor.OnEndItemEvent += t => raised.Add("EndItem " + (int)t);
        mActor.OnBeginWeaponEvent += t => raised.Add("BeginWeapon " + (int)t);
        mActor.OnWeaponFireEvent += t => raised.Add("WeaponFire " + (int)t);
        mActor.OnEndWeaponEvent += t => raised.Add("EndWeapon " + (int)t);
        string[] events = { "DeathEnd", "Damage", "ReloadEnd", "BeginItem", "UseItem", "EndItem", "BeginWeapon", "WeaponFire", "EndWeapon" };
        // Message i goes out as "On" plus the name, with argument i; IndexOf gives back i because
        // every name is distinct, so the assertion expects each event once, in send order.
        for (int i = 0; i < events.Length; i++)
        {
            mSoldier.SendMessage("On" + events[i], i);
        }
        Assert.Equal(System.Array.ConvertAll(events, e => e + " " + System.Array.IndexOf(events, e)), raised.ToArray());
    }
}
