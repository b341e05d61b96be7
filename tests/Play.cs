using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Play
{
    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
            Engine.Frame();
    }

    /// <summary>Starts at the title and presses a key there, as a player starts a game.</summary>
    public static void Title(string key = null)
    {
        Scenes.Register();
        Engine.Start("Title");
        if (key == null)
            return;
        Input.PressKey(key);
        Frames(2);
    }

    public static T[] All<T>() where T : Component { return (T[])Object.FindSceneObjectsOfType(typeof(T)); }
    public static Player Player(int team, int player) { return All<Player>().Single(p => p.name == "Team #" + team + "-" + player); }
    public static GameManager Manager { get { return All<GameManager>().Single(); } }
    public static IEnumerable<string> Texts { get { return Engine.Objects.Select(g => g.GetComponent<TextMesh>()).Where(t => t != null).Select(t => t.text); } }
}
