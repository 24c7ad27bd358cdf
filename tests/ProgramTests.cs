/*
 * Runs the real program end to end. RunUntil switches to the test folder, creates a separate
 * AppDomain, sends that domain's console output to a StringWriter and starts part.exe on its own
 * thread. It polls the device's present count until 20 frames have been shown, runs an end action
 * inside the domain and waits for the thread to exit. The static helpers run inside the program's
 * domain as CrossAppDomainDelegates and pass results back through SetData and GetData.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

/// <summary>
/// Runs part.exe's Main in its own application domain (the program keeps its state in statics),
/// from the folder that holds demo.dat, as the program is started.
/// </summary>
public class ProgramTests
{
    static string Folder => Path.GetDirectoryName(typeof(ProgramTests).Assembly.Location);

    static void ReadPresents()
    {
        var device = GraphicsEngine.Graphics.D3D_Device;
        // -1 stands for no device, which the close test expects after shutdown.
        AppDomain.CurrentDomain.SetData("presents", device == null ? -1 : device.Presents);
    }

    /// <summary>
    /// StringWriter derives from MarshalByRefObject, so the child domain writes into the test's
    /// writer by reference.
    /// </summary>
    static void CaptureConsole() => Console.SetOut((TextWriter)AppDomain.CurrentDomain.GetData("out"));

    static void PressKey()
    {
        var graphics = (GraphicsEngine.Graphics)SceneScript.Renderer;
        // The window is reached through the private m_Window field by reflection.
        var window = (Form)typeof(GraphicsEngine.Graphics).GetField("m_Window", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(graphics);
        MethodInfo onKeyDown = typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance);
        // OnKeyDown runs on the window's own thread through Invoke, simulating an Escape press
        // without real input.
        window.Invoke((Action)(() => onKeyDown.Invoke(window, new object[] { new KeyEventArgs(Keys.Escape) })));
    }

    static void CloseWindow()
    {
        var graphics = (GraphicsEngine.Graphics)SceneScript.Renderer;
        var window = (Form)typeof(GraphicsEngine.Graphics).GetField("m_Window", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(graphics);
        window.Invoke((Action)window.Close);
    }

    static void ReadRunning() =>
        AppDomain.CurrentDomain.SetData("running", ((GraphicsEngine.Graphics)SceneScript.Renderer).Running);

    /// <summary>Starts the program, waits for 20 frames, then ends it with the given action.</summary>
    static AppDomain RunUntil(CrossAppDomainDelegate end, out StringWriter output)
    {
        string cwd = Environment.CurrentDirectory;
        Environment.CurrentDirectory = Folder;
        // Setting ApplicationBase to the folder makes part.exe's dependencies resolve from there.
        AppDomain domain = AppDomain.CreateDomain("part", null, new AppDomainSetup { ApplicationBase = Folder });
        output = new StringWriter();
        domain.SetData("out", output);
        domain.DoCallBack(CaptureConsole);
        var program = new Thread(() => domain.ExecuteAssembly(Path.Combine(Folder, "part.exe")));
        try
        {
            program.Start();
            int presents = -1;
            // Polls every 100 ms, up to 600 times, about a minute in all.
            for (int wait = 0; wait < 600 && presents < 20; wait++)
            {
                Thread.Sleep(100);
                domain.DoCallBack(ReadPresents);
                presents = (int)domain.GetData("presents");
            }
            Assert.True(presents >= 20, $"{presents} frames presented; output: {output}");
            domain.DoCallBack(end);
            // Waits up to 30 s for Main to return after the end action.
            Assert.True(program.Join(30000), "the program did not end");
            return domain;
        }
        finally
        {
            // Restores the working directory even when an assertion fails.
            Environment.CurrentDirectory = cwd;
        }
    }

    [Fact]
    public void ProgramStartsLoadsDrawsTheFirstPartAndEndsOnAKeyPress()
    {
        RunUntil(PressKey, out StringWriter output);
        // An empty capture means the program wrote nothing to the console.
        Assert.Equal("", output.ToString());
    }

    [Fact]
    public void ClosingTheWindowStopsTheRunAndReleasesTheDevice()
    {
        AppDomain domain = RunUntil(CloseWindow, out _);
        domain.DoCallBack(ReadRunning);
        Assert.False((bool)domain.GetData("running"));
        domain.DoCallBack(ReadPresents);
        // After the window closes, the program must have stopped running and released its device.
        Assert.Equal(-1, (int)domain.GetData("presents"));
    }
}
