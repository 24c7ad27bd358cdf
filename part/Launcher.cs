/*
 * Starts the program by building a JScript engine whose global scope can reach the listed
 * assemblies, then handing that scope to SceneScript and running its timeline.
 */
using System;
using Microsoft.JScript;
using Microsoft.JScript.Vsa;


public class Launcher {
    public static void Main(string[] args) {
        // Each string is a full assembly name that the engine loads so script code in SceneScript
        // can use its types; the leading true turns on the engine's fast mode.
        GlobalScope scope = VsaEngine.CreateEngineAndGetGlobalScope(true, new string[] {
            "GraphicsEngine, Version=1.0.1377.32924, Culture=neutral, PublicKeyToken=null",
            "mscorlib, Version=1.0.3300.0, Culture=neutral, PublicKeyToken=b77a5c561934e089",
            "System, Version=1.0.3300.0, Culture=neutral, PublicKeyToken=b77a5c561934e089",
            "System.Windows.Forms, Version=1.0.3300.0, Culture=neutral, PublicKeyToken=b77a5c561934e089",
            "System.Drawing, Version=1.0.3300.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a",
            "FileSystem, Version=1.0.1369.28470, Culture=neutral, PublicKeyToken=null",
            "Dynamics, Version=1.0.1377.32925, Culture=neutral, PublicKeyToken=null",
            "ParticleAnimation, Version=1.0.1377.32925, Culture=neutral, PublicKeyToken=null",
            "Effects, Version=1.0.1377.32926, Culture=neutral, PublicKeyToken=null",
            "Sound, Version=1.0.1377.32928, Culture=neutral, PublicKeyToken=null"
        });
        (new SceneScript(scope)).RunTimeline();
    }
}
