/*
 * Plays one timed segment of a scene against a beat timeline. Part1 adds Part1_ps to the
 * renderer's update list, then draws one frame per pass until the timeline reaches startbpm +
 * duration or the renderer stops, and finally removes it again. Each frame tints Part1_vis from a
 * piecewise brightness curve over beats, then updates and renders Part1_scene and Part1_ps, draws
 * a staged logo, and fades out near the end. Every member access on these objects goes through the
 * three late-binding helpers at the bottom, which resolve names at run time through the JScript
 * engine.
 */
using System.Drawing;
using Microsoft.JScript;
using Microsoft.JScript.Vsa;

using GraphicsEngine;
using Dynamics;

public partial class SceneScript : Microsoft.JScript.GlobalScope
{
    [Microsoft.JScript.JSFunctionAttribute(Microsoft.JScript.JSFunctionAttributeEnum.HasThisObject | Microsoft.JScript.JSFunctionAttributeEnum.HasEngine)]
    public static void Part1(object thisObject, VsaEngine engine, object startbpm, object duration)
    {
        // Exits before any setup if the renderer is already stopped, so nothing has to be undone.
        if (!Microsoft.JScript.Convert.ToBoolean(ReadLateProperty(Renderer, "Running", engine), true))
            return;

        // This setup is reversed after the loop, where Part1_ps leaves the update list and is
        // disabled.
        WriteLateProperty(Part1_ps, "Sync", Timeline, engine);
        WriteLateProperty(Part1_ps, "UpdateStep", 0.008333333333333333, engine);
        WriteLateProperty(Part1_ps, "Enable", true, engine);
        WriteLateProperty(Renderer, "UpdateRate", 40, engine);
        CallLateMethod(ReadLateProperty(Renderer, "UpdateList", engine), "Add", engine, Part1_ps);

        // Brightness per beat: it rises from 0 to 0.1 over beats 0–12 and from 0.1 to 1 over beats
        // 12–20, holds 0.1 from 20 to 40, rises to 1 by 48, falls to 0.2 by 56, then stays at 0.2
        // until beat 100.
        Dynamics.CompositeFunction brightness = new Dynamics.CompositeFunction(0f, 1f);
        brightness.Functions.Add(new Dynamics.LinearInterpolator(0f, 12f, 0f, 0.1f));
        brightness.Functions.Add(new Dynamics.LinearInterpolator(12f, 20f, 0.1f, 1f));
        brightness.Functions.Add(new Dynamics.LinearInterpolator(20f, 40f, 0.1f, 0.1f));
        brightness.Functions.Add(new Dynamics.LinearInterpolator(40f, 48f, 0.1f, 1f));
        brightness.Functions.Add(new Dynamics.LinearInterpolator(48f, 56f, 1f, 0.2f));
        brightness.Functions.Add(new Dynamics.BoxFunction(56f, 100f, 0.2f));
        // The taps fall 0.75 beats apart. The first five match the beats where the logo boxes
        // begin, and the last five repeat that spacing 20 beats later.
        brightness.Functions.Add(new Dynamics.TapFunction(28.5f, 1f, 0.5f));
        brightness.Functions.Add(new Dynamics.TapFunction(29.25f, 1f, 0.5f));
        brightness.Functions.Add(new Dynamics.TapFunction(30f, 1f, 0.5f));
        brightness.Functions.Add(new Dynamics.TapFunction(30.75f, 1f, 0.5f));
        brightness.Functions.Add(new Dynamics.TapFunction(31.5f, 1f, 0.5f));
        brightness.Functions.Add(new Dynamics.TapFunction(48.5f, 1f, 0.5f));
        brightness.Functions.Add(new Dynamics.TapFunction(49.25f, 1f, 0.5f));
        brightness.Functions.Add(new Dynamics.TapFunction(50f, 1f, 0.5f));
        brightness.Functions.Add(new Dynamics.TapFunction(50.75f, 1f, 0.5f));
        brightness.Functions.Add(new Dynamics.TapFunction(51.5f, 1f, 0.5f));

        // Each box begins at the same beat as one brightness tap and extends to beat 1000, far
        // past the part's end.
        Dynamics.CompositeFunction logoStages = new Dynamics.CompositeFunction();
        logoStages.Functions.Add(new Dynamics.BoxFunction(28.5f, 1000f, 1f));
        logoStages.Functions.Add(new Dynamics.BoxFunction(29.25f, 1000f, 1f));
        logoStages.Functions.Add(new Dynamics.BoxFunction(30f, 1000f, 1f));
        logoStages.Functions.Add(new Dynamics.BoxFunction(30.75f, 1000f, 1f));
        logoStages.Functions.Add(new Dynamics.BoxFunction(31.5f, 1000f, 1f));

        Dynamics.CompositeFunction logoAlpha = new Dynamics.CompositeFunction();
        // Each logo appearance starts at alpha 1 and fades over 0.75 beats: to 0.1 the first time
        // and to 0.4 after that. The last ramp holds at 1.
        logoAlpha.Functions.Add(new Dynamics.LinearInterpolator(28.5f, 29.25f, 1f, 0.1f));
        logoAlpha.Functions.Add(new Dynamics.LinearInterpolator(29.25f, 30f, 1f, 0.4f));
        logoAlpha.Functions.Add(new Dynamics.LinearInterpolator(30f, 30.75f, 1f, 0.4f));
        logoAlpha.Functions.Add(new Dynamics.LinearInterpolator(30.75f, 31.5f, 1f, 0.4f));
        logoAlpha.Functions.Add(new Dynamics.LinearInterpolator(31.5f, 32.25f, 1f, 0.4f));
        logoAlpha.Functions.Add(new Dynamics.LinearInterpolator(32.25f, 33f, 1f, 1f));

        // The JScript operator objects are built once, outside the loop. They apply JScript rules
        // to the object-typed time, startbpm and duration.
        Microsoft.JScript.Relational lessThan = new Microsoft.JScript.Relational((int)Microsoft.JScript.JSToken.LessThan);
        Microsoft.JScript.Relational greaterThan = new Microsoft.JScript.Relational((int)Microsoft.JScript.JSToken.GreaterThan);
        Microsoft.JScript.Plus plus = new Microsoft.JScript.Plus();
        Microsoft.JScript.NumericBinary multiply = new Microsoft.JScript.NumericBinary((int)Microsoft.JScript.JSToken.Multiply);
        Microsoft.JScript.NumericBinary minus = new Microsoft.JScript.NumericBinary((int)Microsoft.JScript.JSToken.Minus);
        Microsoft.JScript.NumericBinary divide = new Microsoft.JScript.NumericBinary((int)Microsoft.JScript.JSToken.Divide);

        // Keeps looping while the current beat is below startbpm + duration. For example, startbpm
        // 16 and duration 48 stop the loop once the timeline reaches beat 64.
        while (lessThan.EvaluateRelational(CallLateMethod(Timeline, "GetTimeInBpms", engine), plus.EvaluatePlus(duration, startbpm)) < 0
            && Microsoft.JScript.Convert.ToBoolean(ReadLateProperty(Renderer, "Running", engine), true))
        {
            // Time is read once per frame, so the brightness, the scene calls and the fade in one
            // frame all use the same beat.
            object time = CallLateMethod(Timeline, "GetTimeInBpms", engine);
            float beat = (float)Microsoft.JScript.Convert.ToNumber(time);
            double level = brightness.EvalF(beat);

            // FromArgb needs each channel between 0 and 255, so level must stay in 0..1. The cast
            // truncates: a level of 0.5 gives 127 for each channel.
            WriteLateProperty(Part1_vis, "SpriteColor", Color.FromArgb((int)(level * 255d), (int)(level * 255d), (int)(level * 255d)), engine);
            CallLateMethod(Renderer, "Begin", engine);
            CallLateMethod(Renderer, "ClearRenderTarget", engine, 2, 5, 8);
            // The scene update, the camera and the Part1_ps render all get time scaled by 0.1. For
            // example, beat 30 becomes 3.
            CallLateMethod(Part1_scene, "Update", engine, multiply.EvaluateNumericBinary(time, 0.1));
            CallLateMethod(Part1_scene, "ActivateCamera", engine, multiply.EvaluateNumericBinary(time, 0.1));
            CallLateMethod(Part1_ps, "Render", engine, multiply.EvaluateNumericBinary(time, 0.1));

            // The stage is matched against the exact values 1 through 5. Any other value draws no
            // logo in that frame.
            double stage = logoStages.EvalF(beat);
            // In each stage, tu2 is 2.5 times xPos and width is twice xPos (0.103125 gives
            // 0.2578125 and 0.20625). Stage 5 uses a fixed intensity of 1 instead of logoAlpha.
            if (stage == 1)
                RenderLogo(0.10312500000000001, 0.2578125, 0.20625000000000002, logoAlpha.EvalF(beat), engine);
            else if (stage == 2)
                RenderLogo(0.16796875, 0.419921875, 0.3359375, logoAlpha.EvalF(beat), engine);
            else if (stage == 3)
                RenderLogo(0.22031250000000002, 0.55078125, 0.44062500000000004, logoAlpha.EvalF(beat), engine);
            else if (stage == 4)
                RenderLogo(0.290625, 0.7265625, 0.58125, logoAlpha.EvalF(beat), engine);
            else if (stage == 5)
                RenderLogo(0.4, 1.0, 0.8, 1, engine);

            // Beats into the part, time − startbpm, are compared against duration.
            if (greaterThan.EvaluateRelational(minus.EvaluateNumericBinary(time, startbpm), minus.EvaluateNumericBinary(duration, 4)) > 0)
            {
                // The fade is (time − startbpm − duration + 4) / 4. It runs from 0 to 1 over the
                // last 4 beats; for example, 2 beats before the end gives 0.5.
                CallLateMethod(Renderer, "FadeDown", engine,
                    divide.EvaluateNumericBinary(plus.EvaluatePlus(minus.EvaluateNumericBinary(minus.EvaluateNumericBinary(time, startbpm), duration), 4), 4.0));
            }

            // End and Present come after the logo and the fade, so both appear in this frame.
            CallLateMethod(Renderer, "End", engine);
            CallLateMethod(Renderer, "Present", engine);
        }

        // The item is removed from the update list before it is disabled, which reverses the setup
        // order.
        CallLateMethod(ReadLateProperty(Renderer, "UpdateList", engine), "Remove", engine, Part1_ps);
        WriteLateProperty(Part1_ps, "Enable", false, engine);
    }

    /// <summary>
    /// Rewrites every geometry and texture field on each call, because the stages share the one
    /// Part1_logo sprite. The texture spans the full height (TV 0 to 1) and the horizontal range 0
    /// to tu2.
    /// </summary>
    static void RenderLogo(double xPos, double tu2, double width, object intensity, VsaEngine engine)
    {
        WriteLateProperty(Part1_logo, "XPos", xPos, engine);
        WriteLateProperty(Part1_logo, "YPos", 0.75, engine);
        WriteLateProperty(Part1_logo, "TU1", 0.0, engine);
        WriteLateProperty(Part1_logo, "TV1", 0.0, engine);
        WriteLateProperty(Part1_logo, "TU2", tu2, engine);
        WriteLateProperty(Part1_logo, "TV2", 1.0, engine);
        WriteLateProperty(Part1_logo, "Width", width, engine);
        WriteLateProperty(Part1_logo, "Height", 1.0666666666666667, engine);
        // UpdateShape runs after all geometry is written and before Render, so the draw uses this
        // stage's size.
        CallLateMethod(Part1_logo, "UpdateShape", engine);
        // Blend mode and intensity are set after the shape update and immediately before the draw.
        WriteLateProperty(Part1_logo, "BlendMode", GraphicsEngine.SpriteBlend.Add, engine);
        WriteLateProperty(Part1_logo, "Intensity", intensity, engine);
        CallLateMethod(Part1_logo, "Render", engine);
    }

    static object ReadLateProperty(object target, string name, VsaEngine engine)
    {
        // Each helper builds a fresh LateBinding for the member name and attaches the target after
        // the engine converts it to an object.
        Microsoft.JScript.LateBinding binding = new Microsoft.JScript.LateBinding(name);
        binding.obj = Microsoft.JScript.Convert.ToObject(target, engine);
        // GetNonMissingValue returns the member's value for the named property.
        return binding.GetNonMissingValue();
    }

    static void WriteLateProperty(object target, string name, object value, VsaEngine engine)
    {
        Microsoft.JScript.LateBinding binding = new Microsoft.JScript.LateBinding(name);
        binding.obj = Microsoft.JScript.Convert.ToObject(target, engine);
        binding.SetValue(value);
    }

    static object CallLateMethod(object target, string name, VsaEngine engine, params object[] args)
    {
        Microsoft.JScript.LateBinding binding = new Microsoft.JScript.LateBinding(name);
        binding.obj = Microsoft.JScript.Convert.ToObject(target, engine);
        // The two false flags make this a plain call: no constructor call and no bracketed access.
        // The arguments pass through as given.
        return binding.Call(args, false, false, engine);
    }
}
