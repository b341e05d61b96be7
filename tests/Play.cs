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
}
