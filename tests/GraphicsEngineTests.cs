/*
 * Drives the engine's scheduler, frame, blur, gamma, window and scene code against the shared
 * Screen.Graphics. It checks the draw calls that Screen.Draws records, together with device state.
 * Tests that change brightness or Running set them back, so later tests start from the same
 * values.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using GraphicsEngine;
using Microsoft.DirectX.Direct3D;
using Xunit;

public class GraphicsEngineTests
{
    [Fact]
    public void SchedulerCountsBeatsFromSecondsAtItsTempo()
    {
        var scheduler = new Scheduler();
        scheduler.SetBPM(132);
        scheduler.Start();
        Thread.Sleep(100);
        scheduler.Stop();
        Assert.InRange(scheduler.GetTimeInSeconds(), 0.05f, 0.5f);
        // Beats are seconds times 132 / 60.
        Assert.Equal(scheduler.GetTimeInSeconds() * 132 / 60, scheduler.GetTimeInBpms(), 4);
        scheduler.Synchronize(2500);
        // 2500 gives 2.5 seconds, and 2.5 * 132 / 60 = 5.5 beats.
        Assert.Equal(5.5f, scheduler.GetTimeInBpms(), 3);
        Scheduler clone = scheduler.Clone();
        clone.Start();
        Thread.Sleep(50);
        // The clone keeps the tempo of 132; one decimal allows for time passing between the two
        // reads.
        Assert.Equal(clone.GetTimeInSeconds() * 132 / 60, clone.GetTimeInBpms(), 1);
    }

    [Fact]
    public void FrameDrawsIntoTheTargetThenTheBackBuffer()
    {
        Graphics g = Screen.Graphics;
        var target = new RenderTarget(256, false, false);
        var sprite = new Sprite(new GraphicsEngine.Texture("tex.png"));
        var draws = Screen.Draws(() =>
        {
            g.Begin(target);
            // While a target is bound, Width is the target's size. End restores the 1024 by 768
            // back buffer.
            Assert.Equal(256, Graphics.Width);
            g.ClearRenderTarget();
            sprite.UpdateShape();
            sprite.Render();
            g.End();
            Assert.Equal(1024, Graphics.Width);
            Assert.Equal(768, Graphics.Height);
            g.Begin();
            new Sprite(target) { BlendMode = SpriteBlend.Alpha }.Render();
            var both = new DoubleSprite(target, new GraphicsEngine.Texture("tex.png")) { TextureBlend = DoubleSpriteBlend.Mul, BlendMode = SpriteBlend.Alpha };
            both.UpdateShape();
            both.Render();
            // Mul blending sets the second texture stage to Modulate.
            Assert.Equal(TextureOperation.Modulate, Graphics.D3D_Device.TextureState[1].ColorOperation);
            g.FadeDown(0.5f);
            g.End();
            g.Present();
        });
        // The four draws are the sprite into the target, the target sprite, the double sprite and
        // the fade, in that order.
        Assert.Equal(4, draws.Length);
        Assert.Equal(256, draws[0].Target.Width);
        // 4 is the width of tex.png.
        Assert.Equal(4, draws[0].Texture.Width);
        Assert.Equal(PrimitiveType.TriangleStrip, draws[0].Type);
        Assert.Same(target.GetTexture(), draws[1].Texture);
        Assert.Equal(1024, draws[1].Target.Width);
        Assert.Same(target.GetTexture(), draws[2].Texture);
        // Alpha blending lets the background show through.
        Assert.Equal(Blend.InvSourceAlpha, draws[1].DestinationBlend);
        Assert.Equal(Blend.InvSourceAlpha, draws[2].DestinationBlend);
        // The fade draw multiplies by the destination colour.
        Assert.Equal(Blend.DestinationColor, draws[3].SourceBlend);
    }

    [Fact]
    public void BlurDrawsTwoCopiesAndTwoPerDoublingPass()
    {
        Graphics g = Screen.Graphics;
        var src = new RenderTarget(128, false, false);
        var res = new RenderTarget(128, false, false);
        Sprite srcSprite = new Sprite(src), resSprite = new Sprite(res);
        // The expected counts: a count of 1 gives just the two copies, 2 adds one pass of two
        // draws, and 3 adds two passes. Blur runs both axes, so 2 gives 2 * (2 + 2).
        Assert.Equal(2 + 2 * 2, Screen.Draws(() => g.BlurX(src, res, srcSprite, resSprite, 3, 0.01f, 1)).Length);
        Assert.Equal(2, Screen.Draws(() => g.BlurY(src, res, srcSprite, resSprite, 1, 0.01f, 1)).Length);
        Assert.Equal(2 * (2 + 2), Screen.Draws(() => g.Blur(src, res, srcSprite, resSprite, 2, 0.01f, 1)).Length);
        // Intensity is back at 1 after blurring.
        Assert.Equal(1f, srcSprite.Intensity);
        Assert.Equal(4, Screen.Draws(() => g.ZoomBlur(src, res, srcSprite, resSprite, 2, 0.01f, 1)).Length);
        // ZoomBlur leaves the sprite width at 1 + 0.01.
        Assert.Equal(1.01f, srcSprite.Width, 4);
        Assert.Equal(4, Screen.Draws(() => g.RadialBlur(src, res, srcSprite, resSprite, 2, 10, 1)).Length);
        Assert.Equal(10f, srcSprite.Angle, 4);
    }

    [Fact]
    public void DefaultGammaRampIsTheIdentity()
    {
        Graphics g = Screen.Graphics;
        g.UpdateGamma();
        for (int i = 0; i < 256; i++)
            Assert.Equal((short)(i * 256), Graphics.D3D_Device.Gamma.Red[i]);
        g.Brightness = 1;
        g.UpdateGamma();
        // With brightness 1 the green ramp starts at -1, the short with every bit set.
        Assert.Equal(-1, Graphics.D3D_Device.Gamma.Green[0]);
        // Brightness goes back to 0.5 so later tests get the ramp the first check saw.
        g.Brightness = 0.5f;
    }

    [Fact]
    public void AKeyPressInTheWindowEndsTheRun()
    {
        Graphics g = Screen.Graphics;
        var window = (Form)typeof(Graphics).GetField("m_Window", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(g);
        Assert.Equal("Scriptable Graphics Engine", window.Text);
        MethodInfo onKeyDown = typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance);
        // OnKeyDown is protected, so it is called by reflection, on the window's thread through
        // Invoke. Space alone is enough to clear Running.
        window.Invoke((Action)(() => onKeyDown.Invoke(window, new object[] { new KeyEventArgs(Keys.Space) })));
        Assert.False(g.Running);
        // Running is set back so later tests see a running engine.
        g.Running = true;
    }

    [Fact]
    public void SceneIsLoadedByNameAndAFileWithoutContentIsRefused()
    {
        Graphics g = Screen.Graphics;
        // The upper-case name still finds scene.fxo.
        var scene = new GraphicsEngine.Scene("SCENE.fxo");
        Assert.NotNull(scene.GetNode(0x10000002));
        Assert.Null(scene.GetNode(0x10000009));
        scene.Update(0.5f);
        scene.ActivateCamera(2.5f);
        // M43 is the view matrix's z translation.
        Assert.Equal(5f, Graphics.D3D_Device.Transform.View.M43, 3);

        TextWriter console = Console.Out;
        var output = new StringWriter();
        // Console output is redirected to capture the refusal message, and the finally block
        // restores it even when the assertion fails.
        Console.SetOut(output);
        // noscene.fxo declares Content = 0. Loading it prints the message, and GetNode then
        // throws.
        try { Assert.Throws<NullReferenceException>(() => new GraphicsEngine.Scene("noscene.fxo").GetNode(1)); }
        finally { Console.SetOut(console); }
        Assert.Contains("This is not a fx-file with a scene.", output.ToString());
    }
}
