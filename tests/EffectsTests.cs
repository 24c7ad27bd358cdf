/*
 * Exercises the particle and grid effects through the draw calls they make and, by reflection,
 * through the vertices they leave in their private verts arrays. Each test reads Screen.Graphics
 * before building anything. CameraNode loads scene.fxo to get the node the effects are given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Effects;
using GraphicsEngine;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using ParticleAnimation;
using Xunit;

public class EffectsTests
{
    static GraphicsEngine.Node CameraNode()
    {
        Graphics g = Screen.Graphics;
        // 0x10000003 is the node id the sample scene's camera uses.
        return new GraphicsEngine.Scene("scene.fxo").GetNode(0x10000003);
    }

    /// <summary>
    /// Throws NullReferenceException if the type has no instance field named verts.
    /// </summary>
    static T[] Verts<T>(object owner) =>
        (T[])owner.GetType().GetField("verts", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);

    [Fact]
    public void MetaballGridClosesASurfaceAroundOneParticleAndNoneWhenEmpty()
    {
        Graphics g = Screen.Graphics;
        var image = new GraphicsEngine.Texture("tex.png");
        var cluster = new Cluster(1);
        cluster.Particles[0].Position = new Vector3(0, 0, -5);
        var grid = new MarchingCubesGrid(CameraNode(), image, 20000, 16, 16, 16, 10, 0.3f);
        grid.RenderSprites(cluster);
        grid.Update(0.1f);
        DrawCall draw = Assert.Single(Screen.Draws(() => grid.Render(0)));
        Assert.True(draw.Primitives > 20);

        var edges = new Dictionary<string, int>();
        // Positions are rounded to 4 places so the same corner coming from two triangles gives the
        // same key.
        string Key(CustomVertex.PositionNormal v) => $"{Math.Round(v.X, 4)},{Math.Round(v.Y, 4)},{Math.Round(v.Z, 4)}";
        var verts = Verts<CustomVertex.PositionNormal>(grid);
        for (int t = 0; t < draw.Primitives; t++)
            for (int e = 0; e < 3; e++)
            {
                string a = Key(verts[t * 3 + e]), b = Key(verts[t * 3 + (e + 1) % 3]);
                // Edges of zero length from degenerate triangles are skipped.
                if (a == b) continue;
                // Ordering the two ends gives an edge the same key from either triangle.
                string edge = string.CompareOrdinal(a, b) < 0 ? a + "|" + b : b + "|" + a;
                edges[edge] = edges.TryGetValue(edge, out int n) ? n + 1 : 1;
            }
        // On a closed surface every edge belongs to exactly two triangles.
        Assert.All(edges.Values, n => Assert.Equal(2, n));
        // The surface lies where (1 - r^2)^2 = 0.1 around the particle, a sphere of radius 0.82 of the sprite's.
        Assert.All(verts.Take(draw.Primitives * 3), v => Assert.InRange(new Vector3(v.X, v.Y, v.Z).Length(), 0.08f, 0.14f));

        var empty = new MarchingCubesGrid(CameraNode(), image, 100, 8, 8, 8, 4, 0.3f);
        empty.RenderSprites(new Cluster(0));
        empty.Update(0.1f);
        // With no particles nothing is drawn. After FillEdges and another Update, one draw is
        // made.
        Assert.Empty(Screen.Draws(() => empty.Render(0)));
        empty.FillEdges(0.15f);
        empty.Update(0.1f);
        Assert.Single(Screen.Draws(() => empty.Render(0)));
    }

    [Fact]
    public void TwirlTurnsTextureCoordinatesAboutItsCentreOnlyWithStrength()
    {
        Graphics g = Screen.Graphics;
        var grid = new DisplacementGrid(11, 11, new GraphicsEngine.Texture("tex.png"));
        var twirl = new TwirlDisplacement { Strength = 0 };
        grid.AddDisplacementFunction(twirl);
        grid.Update();
        var verts = Verts<CustomVertex.TransformedColoredTextured>(grid);
        for (int y = 0; y < 11; y++)
            for (int x = 0; x < 11; x++)
            {
                // Strength 0 leaves the coordinates on a plain grid from -0.5 to 0.5: column 3
                // gives 3 / 10 - 0.5 = -0.2.
                Assert.Equal(x / 10f - 0.5f, verts[y * 11 + x].Tu, 4);
                Assert.Equal(y / 10f - 0.5f, verts[y * 11 + x].Tv, 4);
            }
        twirl.Strength = 2;
        grid.Update();
        verts = Verts<CustomVertex.TransformedColoredTextured>(grid);
        // The centre (xPos, yPos) is the middle vertex, which stays where it is.
        Assert.Equal(0f, verts[5 * 11 + 5].Tu, 4);
        Assert.Equal(0f, verts[5 * 11 + 5].Tv, 4);
        var near = verts[5 * 11 + 6];
        // The neighbour one column to the right keeps its distance of 0.1 from the centre but
        // gains a Tv, so it has been turned rather than moved outward.
        Assert.Equal(0.1f, (float)Math.Sqrt(near.Tu * near.Tu + near.Tv * near.Tv), 4);
        Assert.NotEqual(0f, near.Tv, 2);
        // The corner's Tu stays at -0.5.
        Assert.Equal(-0.5f, verts[0].Tu, 4);
        grid.BlendMode = SpriteBlend.Alpha;
        // Alpha blend mode shows up as InvSourceAlpha on the single draw.
        Assert.Equal(Blend.InvSourceAlpha, Assert.Single(Screen.Draws(() => grid.Render())).DestinationBlend);
    }

    [Fact]
    public void SpherizeKeepsAVertexOnTheCentreFinite()
    {
        Graphics g = Screen.Graphics;
        var grid = new DisplacementGrid(10, 10, new GraphicsEngine.Texture("tex.png"));
        grid.Spherize();
        var verts = Verts<CustomVertex.TransformedColoredTextured>(grid);
        // Only finiteness of the screen positions is checked.
        Assert.All(verts, v => Assert.False(float.IsNaN(v.X) || float.IsInfinity(v.X) || float.IsNaN(v.Y) || float.IsInfinity(v.Y)));
    }

    [Fact]
    public void ObjectArrayPlacesItsCopiesAlongItsTransformChains()
    {
        Graphics g = Screen.Graphics;
        var array = new ObjectArray2(CameraNode(), SourceObject.Quad, new GraphicsEngine.Texture("tex.png"), 2, 1, 0, 0, 0, 0);
        array.FormX.TransX = 1;
        array.Start.ScaleX = 2;
        array.Update();
        var verts = Verts<CustomVertex.PositionColoredTextured>(array);
        // Start's scale applies to the steps too.
        float[] expectedCentre = { 0, 2, 4, -2 };
        for (int c = 0; c < 4; c++)
        {
            // Each copy is four vertices. The first two sit 1 either side of the copy's centre in
            // x, and the third sits at y = 0.5.
            Assert.Equal(expectedCentre[c] - 1, verts[c * 4].X, 4);
            Assert.Equal(expectedCentre[c] + 1, verts[c * 4 + 1].X, 4);
            Assert.Equal(0.5f, verts[c * 4 + 2].Y, 4);
        }
        // Four copies of two triangles each.
        Assert.Equal(8, Assert.Single(Screen.Draws(() => array.Render(0))).Primitives);
    }
}
