/*
 * Checks the fixed-point types against floating-point results. The checks cover FixConst
 * conversions and rounding into Fix, Fix arithmetic, FixHelper conversions to and from Unity
 * vectors, directions packed as integers, and small geometry helpers. FixMath trigonometry and
 * square root are also compared with System.Math. Round trips must land within one Fix step (Eps),
 * and math results within the default 0.001.
 */
using System;
using DALRITRO.Basic.FixNum;
using UnityEngine;
using Xunit;

public class FixedPointTests : SceneTest
{
    /// <summary>
    /// Judging by -1.5 mapping to raw -98304 (-1.5 × 65536), one raw step, and so this tolerance,
    /// is 1/65536.
    /// </summary>
    static readonly float Eps = (float)Fix.Epsilon;
    static readonly Fix HalfPI = (FixConst)(Math.PI / 2);

    static void Near(Fix expected, Fix actual, float tolerance)
    {
        Near((float)expected, (float)actual, tolerance);
    }

    [Fact]
    public void FixConst_ConvertsToDoubleIntFixAndText()
    {
        FixConst value = -1.5;
        Assert.Equal(-1.5, (double)value);
        Assert.Equal(-1, (int)value);
        Assert.Equal(1, (int)(FixConst)1.5);
        // -1.5 × 65536 = -98304. The int casts above truncate toward zero: -1.5 gives -1 and 1.5
        // gives 1.
        Assert.Equal(-98304, ((Fix)value).Raw);
        // Text is the shortest decimal form, with no trailing ".0" for whole numbers.
        Assert.Equal("-1.25", ((FixConst)(-1.25)).ToString());
        Assert.Equal("3", ((FixConst)3).ToString());
        Assert.Equal("-0.5", ((FixConst)(-0.5)).ToString());
    }

    [Fact]
    public void FixConst_ToFixRoundsHalfUp()
    {
        // Half of the dropped 2^-16 step rounds up, for either sign.
        Assert.Equal(1, ((Fix)new FixConst(1L << 15)).Raw);
        Assert.Equal(0, ((Fix)new FixConst((1L << 15) - 1)).Raw);
        // Rounding goes toward positive: -(2^15) becomes 0, while one below it becomes -1.
        Assert.Equal(0, ((Fix)new FixConst(-(1L << 15))).Raw);
        Assert.Equal(-1, ((Fix)new FixConst(-(1L << 15) - 1)).Raw);
    }

    [Fact]
    public void FixHelper_ConvertsFloatsAndVectors()
    {
        // -1.25 × 65536 = -81920, exactly representable.
        Assert.Equal(-81920, FixHelper.Float2Fix(-1.25f).Raw);
        Near(-0.3f, (float)FixHelper.Float2Fix(-0.3f), Eps);
        Near(new Vector3(1.5f, -2.25f, 0.1f), new Vector3(1.5f, -2.25f, 0.1f).ToFix().ToNoneFix(), Eps);
        Vector2 back = new Vector2(-7.75f, 0.33f).ToFix().ToNoneFix();
        Near(-7.75f, back.x, Eps);
        Near(0.33f, back.y, Eps);
        // FixVec2 lies on the ground: its y is world z.
        Assert.Equal(new Vector3(2, 0, -3), new FixVec2(2, -3).ToNoneFixFrom2());
    }

    [Fact]
    public void FixHelper_PacksDirectionsAsYawTenths()
    {
        // Tenths of a degree: (1,0) gives 900, and (0,1) gives 3600 rather than 0; (-1,0) gives
        // 2700, so angles turn from +y toward +x.
        Assert.Equal(900, FixHelper.EncodeNormalizedFixVec2(new FixVec2(1, 0)));
        Assert.Equal(3600, FixHelper.EncodeNormalizedFixVec2(new FixVec2(0, 1)));
        Assert.Equal(2700, FixHelper.EncodeNormalizedVec2(new Vector2(-1, 0)));
        FixVec2 decoded = FixHelper.DecodeNormalizedFixVec2(900);
        Near(1, (float)decoded.X, Eps);
        Near(0, (float)decoded.Y, Eps);
        Vector2 south = FixHelper.DecodeNormalizedVec2(1800);
        Near(0, south.x, Eps);
        Near(-1, south.y, Eps);
        Near(90, FixHelper.Vector3DirectionToYAngle(new Vector3(1, 0, 0)));
        // The same direction gives 360, not 0; the opposite one gives 180.
        Near(360, FixHelper.YAngle360(Vector3.forward, Vector3.forward));
        Near(180, FixHelper.YAngle360(Vector3.forward, -Vector3.forward));
        // The input is not unit length, and still gives yaw 90.
        Near(new Vector3(0, 90, 0), FixHelper.Vector3DirectionToEulerAngles(new Vector3(2, 0, 0)));
        Vector2 forward = FixHelper.EulerAnglesToForward(90);
        Near(1, forward.x);
        Near(0, forward.y);
    }

    [Fact]
    public void FixHelper_Geometry()
    {
        // The vector lengths do not matter: (1,0) against (0,3) is π/2.
        Near(HalfPI, new FixVec2(1, 0).Angle(new FixVec2(0, 3)), 0.001f);
        Assert.Equal((Fix)5, FixHelper.Distance(FixVec2.Zero, new FixVec2(3, 4)));
        // The result is the unit direction from the first point to the second: from (1,1) to (1,4)
        // it is (0,1).
        FixVec2 forward = FixHelper.CalcForward(new FixVec2(1, 1), new FixVec2(1, 4));
        Near(0, forward.X, 0.001f);
        Near(1, forward.Y, 0.001f);
        // A positive angle turns (1,0) to (0,1), counter-clockwise in X,Y.
        FixVec2 turned = FixHelper.RotateForwardWithAngle(new FixVec2(1, 0), HalfPI);
        Near(0, turned.X, 0.001f);
        Near(1, turned.Y, 0.001f);
        Near(-HalfPI, FixHelper.CalcForwardAngle(new FixVec2(0, -2)), 0.001f);
    }

    [Fact]
    public void FixHelper_ClampKeepsTheRangeAndThrowsWhenInverted()
    {
        Assert.Equal((Fix)2, FixHelper.Clamp(5, -2, 2));
        Assert.Equal((Fix)(-2), FixHelper.Clamp(-5, -2, 2));
        Assert.Equal((Fix)1, FixHelper.Clamp(1, -2, 2));
        // Assert.Throws wants the exact type, so an inverted range throws plain Exception, not a
        // subclass.
        Assert.Throws<Exception>(() => FixHelper.Clamp(0, 2, -2));
    }

    [Fact]
    public void FixHelper_CircleAndLine()
    {
        FixVec2 a = new FixVec2(-2, 0), b = new FixVec2(2, 0);
        // Segment from (-2,0) to (2,0). A centre at (0,1) is 1 away, inside radius 1.5, so it
        // hits; (0,2) is 2 away from a radius of 1, so it misses.
        Assert.True(FixHelper.CircleAndLine(new FixVec2(0, 1), Fix.Ratio(3, 2), a, b));
        Assert.False(FixHelper.CircleAndLine(new FixVec2(0, 2), 1, a, b));
        // Past either end of the segment.
        Assert.False(FixHelper.CircleAndLine(new FixVec2(5, 0), 1, a, b));
        Assert.False(FixHelper.CircleAndLine(new FixVec2(-4, 0), 1, a, b));
        // The nearest point is the end (-2,0), at distance 1, under radius 2.
        Assert.True(FixHelper.CircleAndLine(new FixVec2(-2, 1), 2, a, b));
        // The perpendicular distance 0.9 is under 1, but the centre lies beyond the end (2,0), and
        // √(0.25 + 0.81) ≈ 1.03 exceeds 1, so it misses.
        Assert.False(FixHelper.CircleAndLine(new FixVec2(Fix.Ratio(5, 2), Fix.Ratio(9, 10)), 1, a, b));
        Assert.True(FixHelper.CircleAndLine(new FixVec2(Fix.Ratio(5, 2), 0), 1, a, b));
        // A zero-length segment hits only on the centre itself.
        Assert.False(FixHelper.CircleAndLine(new FixVec2(0, 1), 2, FixVec2.Zero, FixVec2.Zero));
        Assert.True(FixHelper.CircleAndLine(FixVec2.Zero, 2, FixVec2.Zero, FixVec2.Zero));
    }

    [Fact]
    public void FixHelper_UnitTestChecksAllPass()
    {
        // Passes as long as UnitTest returns without throwing.
        FixHelper.UnitTest();
        // The same checks, which UnitTest stops at silently: every float round trip and every
        // packed direction within one Epsilon.
        for (float i = -10.0f; i < 10.0f; i += FixHelper.cAngleFactor)
        {
            Near(i, (float)FixHelper.Float2Fix(i), Eps);
        }
        // One vector in each quadrant, so every sign combination is round-tripped.
        foreach (Vector2 v in new[] { new Vector2(0.57357645f, 0.81915206f), new Vector2(0.57357645f, -0.81915206f), new Vector2(-0.57357645f, -0.81915206f), new Vector2(-0.57357645f, 0.81915206f) })
        {
            Vector2 back = FixHelper.DecodeNormalizedVec2(FixHelper.EncodeNormalizedVec2(v));
            Near(v.x, back.x, Eps);
            Near(v.y, back.y, Eps);
        }
    }

    [Fact]
    public void Fix_ArithmeticKeepsSigns()
    {
        Assert.Equal(Fix.One, (Fix)1);
        Assert.Equal(-98304, Fix.Ratio(-3, 2).Raw);
        // 65536 / 1000 is 65 in integer division, so Ratio truncates rather than rounds.
        Assert.Equal(65536 / 1000, Fix.Ratio(1, 1000).Raw);
        // -1.5 × 2.5 = -3.75 and 1.5 / -2.5 = -0.6; signs carry through multiply and divide.
        Near(-3.75f, (float)(Fix.Ratio(-3, 2) * Fix.Ratio(5, 2)), Eps);
        Near(-0.6f, (float)(Fix.Ratio(3, 2) / Fix.Ratio(-5, 2)), Eps);
        // The int 2 converts to Fix implicitly: -1.5 + 2 = 0.5.
        Near(0.5f, (float)(Fix.Ratio(-3, 2) + 2), Eps);
        Assert.True(Fix.MinValue < -Fix.One && Fix.MaxValue > Fix.One);
        Assert.Throws<ArgumentOutOfRangeException>(() => FixMath.Sqrt(-Fix.One));
    }

    [Fact]
    public void FixMath_MatchesSystemMathWithinAThousandth()
    {
        // The range reaches well past ±2π, so angle reduction is covered too.
        for (double a = -20; a <= 20; a += 0.37)
        {
            Fix angle = (FixConst)a;
            Near((float)Math.Sin(a), (float)FixMath.Sin(angle));
            Near((float)Math.Cos(a), (float)FixMath.Cos(angle));
        }
        for (double y = -3; y <= 3; y += 0.75)
        {
            for (double x = -3; x <= 3; x += 0.75)
            {
                // The origin is skipped.
                if (x != 0 || y != 0)
                {
                    Near((float)Math.Atan2(y, x), (float)FixMath.Atan2((FixConst)y, (FixConst)x));
                }
            }
        }
        // Interior values stay within ±0.95; the endpoints -1, 1 and 1 - Epsilon are checked one
        // by one below.
        for (double v = -0.95; v <= 0.95; v += 0.05)
        {
            Near((float)Math.Acos(v), (float)FixMath.Acos((FixConst)v));
        }
        Near((float)Math.PI, (float)FixMath.Acos(-1));
        Near(0, (float)FixMath.Acos(1));
        Near((float)Math.Acos(1 - (double)Eps), (float)FixMath.Acos(1 - Fix.Epsilon));
        foreach (double v in new[] { 0.0001, 0.5, 2, 25, 1000, 30000 })
        {
            Near((float)Math.Sqrt(v), (float)FixMath.Sqrt((FixConst)v));
        }
        Assert.Equal((Fix)3, FixMath.Max(-4, 3));
    }
}
