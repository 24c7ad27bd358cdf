using System.Linq;
using GraphicsEngine;
using Microsoft.DirectX.Direct3D;

// The renderer keeps its device in a static field, so the tests share one window and device.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

static class Screen
{
    static Graphics graphics;

    public static Graphics Graphics
    {
        get
        {
            lock (typeof(Screen))
            {
                Archive.Use();
                if (graphics == null)
                    graphics = new Graphics(1024, 768);
                return graphics;
            }
        }
    }

    public static Device Device => Graphics.D3D_Device;

    /// <summary>Primitives drawn by the action.</summary>
    public static DrawCall[] Draws(System.Action action)
    {
        int before = Device.Draws.Count;
        action();
        lock (Device.Draws)
            return Device.Draws.Skip(before).ToArray();
    }
}
