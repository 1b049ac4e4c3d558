using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Drives the example host as a user would, without waiting for real time.</summary>
static class Play
{
    public static void Frames(int n)
    {
        for (int i = 0; i < n; i++) Host.Frame();
    }

    /// <summary>A user's click (active, interactable buttons only), then one frame.</summary>
    public static void Click(string name)
    {
        Host.Run("click " + name);
        Host.Frame();
    }

    public static bool Shown(string name)
    {
        return Host.Find(name).activeInHierarchy;
    }

    public static string Text(string name)
    {
        return Host.Find(name).GetComponentInChildren<Text>().text;
    }

    public static T Script<T>()
    {
        return Engine.objects.Find(g => g.GetComponent<T>() != null).GetComponent<T>();
    }

    /// <summary>The Launch scene, which today stops at its warning.</summary>
    public static LaunchController Launch()
    {
        Host.Load("Launch");
        return Script<LaunchController>();
    }
}
