/*
 * Loads scene.fxo from the archive into an Effect and a ScenePlayer.Scene on a small 64x48
 * hardware device. The tests then check the node hierarchy, time wrapping, the camera's view and a
 * single render. The last test instead builds an effect from generated text to check one object's
 * world matrix.
 */
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using Xunit;

public class ScenePlayerTests
{
    static ScenePlayer.Scene Load(out Device device)
    {
        Archive.Use();
        device = new Device(0, DeviceType.Hardware, System.IntPtr.Zero, 0, new PresentParameters { BackBufferWidth = 64, BackBufferHeight = 48 });
        var effect = Effect.FromStream(device, FileSystem.FileSystem.GetStream("scene.fxo"), null, 0, new EffectPool());
        return new ScenePlayer.Scene(effect, device, FileSystem.FileSystem.ContentDir);
    }

    [Fact]
    public void ChildNodeFollowsItsParentsMotionAndTurn()
    {
        var scene = Load(out _);
        var child = scene.GetNode(0x10000002);
        Assert.Same(scene.GetNode(0x10000001), child.Parent);
        Vector3 p = child.GetPosition3(0.5f);
        // At time 0.5 the child's offset from its parent is turned by a quarter pi, so X gains its
        // cosine and Z loses its sine.
        Assert.Equal(5 + (float)System.Math.Cos(System.Math.PI / 4), p.X, 3);
        Assert.Equal(-(float)System.Math.Sin(System.Math.PI / 4), p.Z, 3);
        p = child.GetPosition3(1);
        Assert.Equal(10f, p.X, 3);
        Assert.Equal(-1f, p.Z, 3);
        // An id that is not in the scene gives null rather than throwing.
        Assert.Null(scene.GetNode(0x10000009));
    }

    [Fact]
    public void TimeWrapsAtTheSceneLengthAndTheCameraSeesFromItsNode()
    {
        var scene = Load(out Device device);
        // 2.5 wraps back to 0.5.
        Assert.Equal(0.5f, scene.TruncateTime(2.5f), 4);
        Matrix view = scene.SceneCamera.GetViewMatrix(0);
        Vector3 origin = Vector3.TransformCoordinate(new Vector3(0, 0, -5), view);
        // The view maps (0, 0, -5) to the origin, so at time 0 the camera sits at that point.
        Assert.Equal(0f, origin.Length(), 4);
        scene.Update(2.5f);
        scene.Render();
        // One update and render at the wrapped time must issue exactly one draw call.
        Assert.Single(device.Draws);
    }

    [Fact]
    public void ObjectScalesAlongItsOwnAxesAndBanksAsRoll()
    {
        string[] names = { "PosX", "PosY", "PosZ", "Heading", "Bank", "Pitch", "ScaleX", "ScaleY", "ScaleZ" };
        float[] values = { 1, 2, 3, 0.3f, 0.1f, 0.2f, 2, 1, 1 };
        var text = new System.Text.StringBuilder();
        for (int c = 0; c < 9; c++)
            text.Append($"int Obj7_{names[c]}_KeyCount = 1;\nfloat Obj7_{names[c]}_Env[] = {{{values[c]}, 0, 1, 0, 0, 0, 0, 0, 0}};\n");
        var device = new Device(0, DeviceType.Hardware, System.IntPtr.Zero, 0, new PresentParameters { BackBufferWidth = 64, BackBufferHeight = 48 });
        var effect = Effect.FromStream(device, new System.IO.MemoryStream(System.Text.Encoding.ASCII.GetBytes(text.ToString())), null, 0, new EffectPool());
        Matrix world = new ScenePlayer.ObjectController(effect, 7).Evaluate(0);
        // The expected order is scale, then rotation with Heading as yaw, Pitch as pitch and Bank
        // as roll, then translation.
        Matrix expected = Matrix.Scaling(2, 1, 1) * Matrix.RotationYawPitchRoll(0.3f, 0.2f, 0.1f) * Matrix.Translation(1, 2, 3);
        Vector3 corner = new Vector3(1, 1, 1);
        // The check compares where one corner lands under both matrices.
        Assert.Equal(0f, (Vector3.TransformCoordinate(corner, world) - Vector3.TransformCoordinate(corner, expected)).Length(), 4);
    }
}
