/*
 * Tests single components built by hand on a freshly started engine, stepping frames with
 * Play.Frames. The components are Ground moving its parent while a Ball overlaps it, Circle and
 * Triangle building fan meshes shared with their MeshCollider, and VanishingText fading and
 * removing itself.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class PieceTests
{
    [Fact]
    public void GroundMovesItsParentOnlyWhileABallTouchesIt()
    {
        Engine.Start();
        var platform = new GameObject("platform");
        var ground = new GameObject("ground");
        ground.transform.parent = platform.transform;
        ground.AddComponent<Collider>().isTrigger = true;
        ground.AddComponent<Ground>().velocity = new Vector3(1, 0);
        var ball = new GameObject("ball");
        ball.transform.position = new Vector3(5, 0);
        ball.AddComponent<Collider>().isTrigger = true;
        ball.AddComponent<Ball>();

        // The ball starts away from the ground, so the platform stays at 0. Ten overlapping frames
        // at velocity (1, 0) move it 0.2, which implies 0.02 per frame, and it holds at 0.2 once
        // the ball leaves.
        Play.Frames(5);
        Assert.Equal(0, platform.transform.position.x);

        ball.transform.position = Vector3.zero;
        Play.Frames(10);
        Assert.Equal(0.2f, platform.transform.position.x, 3);

        ball.transform.position = new Vector3(5, 0);
        Play.Frames(10);
        Assert.Equal(0.2f, platform.transform.position.x, 3);
    }

    [Fact]
    public void CircleAndTriangleBuildTheirFans()
    {
        Engine.Start();
        var circle = new GameObject("circle");
        circle.AddComponent<MeshCollider>();
        circle.AddComponent<Circle>();
        Mesh mesh = circle.GetComponent<MeshFilter>().mesh;
        Assert.Same(mesh, circle.GetComponent<MeshCollider>().sharedMesh);
        // The fan has a centre vertex at the origin plus 32 rim vertices at radius 1, giving 32
        // triangles and 96 indices. Its last triangle, 0, 32, 1, closes back to the first rim
        // vertex.
        Assert.Equal(33, mesh.vertices.Length);
        Assert.Equal(Vector3.zero, mesh.vertices[0]);
        Assert.Equal(1, mesh.vertices[1].magnitude, 4);
        Assert.Equal(new[] { 0, 32, 1 }, mesh.triangles.Skip(93));

        var triangle = new GameObject("triangle");
        // The triangle stays inactive until its private points are set by reflection. Its first
        // vertex is then the centroid (1, 1) of the three points, and the fan joins it to each
        // pair of corners.
        triangle.SetActive(false);
        triangle.AddComponent<MeshCollider>();
        Triangle piece = triangle.AddComponent<Triangle>();
        typeof(Triangle).GetField("points", BindingFlags.Instance | BindingFlags.NonPublic)
            .SetValue(piece, new[] { new Vector3(0, 0), new Vector3(3, 0), new Vector3(0, 3) });
        triangle.SetActive(true);
        mesh = triangle.GetComponent<MeshFilter>().mesh;
        Assert.Same(mesh, triangle.GetComponent<MeshCollider>().sharedMesh);
        Assert.Equal(new Vector3(1, 1), mesh.vertices[0]);
        Assert.Equal(new[] { 0, 1, 2, 0, 2, 3, 0, 3, 1 }, mesh.triangles);
    }

    [Fact]
    public void VanishingTextFadesOverItsVanishTimeAndIsRemoved()
    {
        Engine.Start();
        var label = new GameObject("label");
        label.AddComponent<VanishingText>().Init("Hello", new Color(1, 0, 0), 1, 0.5f);

        // If each frame advances 0.02 as the Ground test implies, 40 frames (0.8) is before fading
        // starts. At 63 frames (1.26), alpha is 1 - 0.26 / 0.5 = 0.48. By 76 frames (1.52) the
        // fade has ended and the label is gone.
        Play.Frames(40);
        Assert.Equal("Hello", label.GetComponent<TextMesh>().text);
        Assert.Equal(new Color(1, 0, 0), label.renderer.material.color);

        Play.Frames(23);
        Assert.Equal(0.48f, label.renderer.material.color.a, 2);

        Play.Frames(13);
        Assert.True(label == null);
    }
}
