using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// The stand-in's scene is shared, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an empty scene, and builds its objects as a scene file would.
/// </summary>
public abstract class SceneTest
{
    protected SceneTest()
    {
        Host.Clear();
    }

    protected static void SetField(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }

    protected static GameObject Make(string name, Transform parent, Vector3 position, params Type[] components)
    {
        GameObject go = new GameObject(name, components);
        go.transform.SetParent(parent);
        go.transform.position = position;
        return go;
    }

    // What the engine's Debug log printed while the action ran.
    protected static string Logged(Action action)
    {
        TextWriter output = Console.Out, error = Console.Error;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        Console.SetError(log);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(output);
            Console.SetError(error);
        }
        return log.ToString();
    }

    protected static void Near(float expected, float actual, float tolerance = 0.001f)
    {
        Assert.InRange(actual, expected - tolerance, expected + tolerance);
    }

    protected static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.001f)
    {
        Near(expected.x, actual.x, tolerance);
        Near(expected.y, actual.y, tolerance);
        Near(expected.z, actual.z, tolerance);
    }
}
