/*
 * Exercises the particle animation pieces against one scene loaded from scene.fxo and the shared
 * Screen graphics. Each test builds a Cluster or Emitter and wraps it in a ParticleSystem with an
 * integrator and a visualizer, sometimes adding affectors and constraints. It then steps the
 * system, either through the graphics update list or by calling Update directly, and checks
 * particle positions, forces and counts, or the draw calls that Screen.Draws captures during
 * Render.
 */
using System.Linq;
using System.Threading;
using GraphicsEngine;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using ParticleAnimation;
using Xunit;

public class ParticleAnimationTests
{
    /// <summary>
    /// Created on the first Node call and shared by every test afterwards.
    /// </summary>
    static GraphicsEngine.Scene scene;

    static GraphicsEngine.Node Node(int id)
    {
        // Reading Screen.Graphics first runs Archive.Use and creates the shared Graphics before
        // the scene is built.
        Graphics g = Screen.Graphics;
        if (scene == null)
            scene = new GraphicsEngine.Scene("scene.fxo");
        return scene.GetNode(id);
    }

    /// <summary>
    /// Averages each particle's distance to the point, so one number shows whether the cluster as a
    /// whole moved; LINQ Average throws on a cluster with no particles.
    /// </summary>
    static float MeanDistance(Cluster cluster, Vector3 to) =>
        cluster.Particles.Average(p => (p.Position - to).Length());

    [Fact]
    public void UpdateTimerMovesAnEnabledSystemTowardItsAttractor()
    {
        Graphics g = Screen.Graphics;
        Cluster cluster = Cluster.RandomSphere(Node(0x10000001), 50, 0.5f);
        var system = new ParticleSystem(Node(0x10000001), cluster, new EulerIntegrator(), new SpriteVisualizer(cluster, new GraphicsEngine.Texture("tex.png"), 0.1f, false), 1, false);
        system.AddAffector(new Attractor(Node(0x10000003)) { Strength = 5 });
        system.Sync = new Scheduler();
        system.Sync.Start();
        Vector3 target = new Vector3(0, 0, -5);
        float start = MeanDistance(cluster, target);
        g.UpdateList.Add(system);
        try
        {
            // While Enable is still false, 300 ms of updates must leave the mean distance exactly
            // unchanged.
            Thread.Sleep(300);
            Assert.Equal(start, MeanDistance(cluster, target));
            system.Enable = true;
            Thread.Sleep(400);
            system.Enable = false;
            float moved = MeanDistance(cluster, target);
            // After 400 ms enabled, the mean distance to the point must have dropped by more than
            // 0.01.
            Assert.True(moved < start - 0.01f, $"{moved} !< {start}");
            Thread.Sleep(200);
            // Once disabled, a further 200 ms must leave the positions bit-for-bit equal.
            Assert.Equal(moved, MeanDistance(cluster, target));
        }
        finally { g.UpdateList.Remove(system); }
    }

    [Fact]
    public void WireKeepsItsSpacingWithItsFixedEndOnTheNode()
    {
        Cluster cluster = Cluster.Line(Node(0x10000001), 1, 10);
        var system = new ParticleSystem(Node(0x10000003), cluster, new VerletIntegrator(), new SpriteVisualizer(cluster, new GraphicsEngine.Texture("tex.png"), 0.1f, false), 4, true);
        system.AddConstraint(new FixedPositionConstraint(Node(0x10000003), 0));
        system.AddConstraint(new WireConstraint(Node(0x10000003), 2, false, 0));
        // 200 steps of 0.02 is four simulated seconds at scene time 0.5, long enough for the
        // Verlet wire to settle.
        for (int step = 0; step < 200; step++)
            system.Update(0.02f, 0.5f);
        // Particle 0 must sit at (0, 0, -5) to within three decimals.
        Assert.Equal(0f, (cluster.Particles[0].Position - new Vector3(0, 0, -5)).Length(), 3);
        for (int i = 0; i < 9; i++)
            Assert.Equal(0.2f, (cluster.Particles[i + 1].Position - cluster.Particles[i].Position).Length(), 2);
    }

    [Fact]
    public void EachVisualizerDrawsThePrimitivesOfItsLiveParticles()
    {
        Graphics g = Screen.Graphics;
        var image = new GraphicsEngine.Texture("tex.png");
        Cluster cluster = Cluster.Line(Node(0x10000001), 1, 12);
        // Twelve slots, but only the first ten count as live, so the expected primitive counts are
        // based on ten.
        cluster.CurrentParticleCount = 10;
        Visualizer[] visualizers =
        {
            new SpriteVisualizer(cluster, image, 0.1f, false),
            new MotionSpriteVisualizer(cluster, image, 0.1f, 0.2f, 0.1f, true),
            new CylinderVisualizer(cluster, 0.05f, 6, image, true),
        };
        ((SpriteVisualizer)visualizers[0]).BlendMode = SpriteBlend.Add;
        ((MotionSpriteVisualizer)visualizers[1]).BlendMode = SpriteBlend.Mul;
        // Additive sprites expect source blend One, multiplicative sprites DestinationColor, and
        // the tube One.
        Blend[] source = { Blend.One, Blend.DestinationColor, Blend.One };
        // Sprites expect 2 primitives per particle (20) and motion sprites 6 (60); ten live
        // particles give the tube 8 segments of 6 sides with 2 triangles each, so 96.
        int[] expected = { 10 * 2, 10 * 6, 8 * 6 * 2 };
        for (int v = 0; v < visualizers.Length; v++)
        {
            var system = new ParticleSystem(Node(0x10000001), cluster, new EulerIntegrator(), visualizers[v], 1, false);
            // Only calls issued during Render are captured, and Assert.Single requires the whole
            // batch to be one draw call.
            DrawCall[] draws = Screen.Draws(() => system.Render(0.5f));
            Assert.Equal(expected[v], Assert.Single(draws).Primitives);
            Assert.Same(image.GetTexture(), draws[0].Texture);
            Assert.Equal(source[v], draws[0].SourceBlend);
        }
        cluster.CurrentParticleCount = 0;
        // With no live particles the sprite visualizer must issue no draw call at all.
        Assert.Empty(Screen.Draws(() => new ParticleSystem(Node(0x10000001), cluster, new EulerIntegrator(), visualizers[0], 1, false).Render(0)));
        // A tube needs three live particles; with fewer it draws nothing.
        cluster.CurrentParticleCount = 1;
        Assert.Empty(Screen.Draws(() => new ParticleSystem(Node(0x10000001), cluster, new EulerIntegrator(), visualizers[2], 1, false).Render(0)));
    }

    [Fact]
    public void LineAndStiffnessFollowTheNodesLocalYAxis()
    {
        // Node 0x10000004 is pitched a quarter turn, so its local Y axis points along world +Z.
        Cluster cluster = Cluster.Line(Node(0x10000004), 1, 2);
        Assert.Equal(0.5f, cluster.Particles[1].Position.Z, 4);
        // The line already lies along the node's local axis, so the stiffness affector must put no
        // force on particle 1.
        new StiffnessAffector(Node(0x10000004), 1).Update(cluster, 0.02f, 0);
        Assert.Equal(0f, cluster.Particles[1].Force.Length(), 4);
    }

    [Fact]
    public void EmitterKeepsFractionalSpawnsAndRetiresEachExpiredParticle()
    {
        var emitter = new Emitter(10, 2, 10, 0);
        var system = new ParticleSystem(Node(0x10000001), emitter, new EulerIntegrator(), new SpriteVisualizer(emitter, new GraphicsEngine.Texture("tex.png"), 0.1f, false), 1, false);
        // Four frames of 0.75 s each.
        for (int frame = 0; frame < 4; frame++)
            emitter.Update(system, 0.75f, 0);
        // 1.5 spawns a frame for four frames; the slots that started dead are all retired.
        Assert.Equal(6, emitter.CurrentParticleCount);
        // All ten slots stay distinct objects, so retiring and respawning never duplicates a
        // particle.
        Assert.Equal(10, emitter.Particles.Distinct().Count());
        // The live particles are packed into the first six slots, each alive with positive energy.
        Assert.All(emitter.Particles.Take(6), p => Assert.True(p.Alive && p.Energy > 0));
    }

    [Fact]
    public void FlockingLeavesCoincidentParticlesFinite()
    {
        var cluster = new Cluster(2);
        // Both particles of a fresh two-particle cluster share a position; a NaN force would fail
        // the equality check, so the affector must yield exactly zero.
        new FlockingAffector(2, 0.001f, 0.5f).Update(cluster, 0.02f, 0);
        Assert.Equal(0f, cluster.Particles[0].Force.Length());
    }
}
