/*
 * Renders one timed scene frame by frame until its own time window ends or the renderer stops
 * running. All objects and methods are reached through JScript late binding, so each member is
 * looked up by name on the target object when it is called. Each frame makes three render passes.
 * The first draws the 3D scene and its particle systems into Tent1_rt1. The second draws sprites
 * and a gradient into Tent1_srcrt and blurs them through Tent1_resrt. The third clears the screen,
 * draws sprites, the glow, a logo that is revealed in stages and the fades, then presents the
 * result.
 */
using Microsoft.JScript;
using Microsoft.JScript.Vsa;
using System;


public partial class SceneScript : Microsoft.JScript.GlobalScope 
{
    /// <summary>
    /// The two attribute flags make the JScript runtime pass the caller's this object and the
    /// engine as the first two arguments. startbpm is the timeline position, in the timeline's bpm
    /// units, where the scene begins, and duration is its length in the same units. Both stay
    /// untyped objects and are only combined through JScript operators, so any value those
    /// operators accept can be passed.
    /// </summary>
    [Microsoft.JScript.JSFunctionAttribute(Microsoft.JScript.JSFunctionAttributeEnum.HasThisObject | Microsoft.JScript.JSFunctionAttributeEnum.HasEngine)]
    public static void Tent1(Object @this, Microsoft.JScript.Vsa.VsaEngine engine, Object startbpm, Object duration)
    {
        {
            // Renderer is read as a global through its Running member. If it is not running on
            // entry, the method returns without building any curves or drawing anything.
            LateBinding running = new LateBinding("Running");
            running.obj = Microsoft.JScript.Convert.ToObject(Renderer, engine);
            if (Microsoft.JScript.Convert.ToBoolean(running.GetNonMissingValue()))
            {
                // The five box functions start at 48.5, 49.25, 50, 50.75 and 51.5, each 0.75
                // apart, with 1000 and 1 as their other arguments. Their composite is compared
                // with 1 through 5 further down to choose the logo stage.
                Dynamics.CompositeFunction logoStages = new Dynamics.CompositeFunction();
                logoStages.Functions.Add(new Dynamics.BoxFunction(48.5f, 1000, 1));
                logoStages.Functions.Add(new Dynamics.BoxFunction(49.25f, 1000, 1));
                logoStages.Functions.Add(new Dynamics.BoxFunction(50, 1000, 1));
                logoStages.Functions.Add(new Dynamics.BoxFunction(50.75f, 1000, 1));
                logoStages.Functions.Add(new Dynamics.BoxFunction(51.5f, 1000, 1));
                // There are five taps at 0.5, 1.25, 2, 2.75 and 3.5, spaced 0.75 apart and each
                // with arguments 1 and 0.5. This curve is evaluated at time modulo 16 and scales
                // the slower part of the blur settings.
                Dynamics.CompositeFunction slowPulse = new Dynamics.CompositeFunction();
                slowPulse.Functions.Add(new Dynamics.TapFunction(0.5f, 1, 0.5f));
                slowPulse.Functions.Add(new Dynamics.TapFunction(1.25f, 1, 0.5f));
                slowPulse.Functions.Add(new Dynamics.TapFunction(2, 1, 0.5f));
                slowPulse.Functions.Add(new Dynamics.TapFunction(2.75f, 1, 0.5f));
                slowPulse.Functions.Add(new Dynamics.TapFunction(3.5f, 1, 0.5f));
                // There are eight taps with arguments 0.2 and 0.2 at uneven offsets between 0 and
                // 3.5. This curve is evaluated at time modulo 4, so its pattern repeats every 4
                // units of scene time.
                Dynamics.CompositeFunction fastPulse = new Dynamics.CompositeFunction();
                fastPulse.Functions.Add(new Dynamics.TapFunction(0, 0.2f, 0.2f));
                fastPulse.Functions.Add(new Dynamics.TapFunction(0.25f, 0.2f, 0.2f));
                fastPulse.Functions.Add(new Dynamics.TapFunction(1, 0.2f, 0.2f));
                fastPulse.Functions.Add(new Dynamics.TapFunction(1.5f, 0.2f, 0.2f));
                fastPulse.Functions.Add(new Dynamics.TapFunction(2.25f, 0.2f, 0.2f));
                fastPulse.Functions.Add(new Dynamics.TapFunction(2.75f, 0.2f, 0.2f));
                fastPulse.Functions.Add(new Dynamics.TapFunction(3.25f, 0.2f, 0.2f));
                fastPulse.Functions.Add(new Dynamics.TapFunction(3.5f, 0.2f, 0.2f));
                // The loop has no condition of its own. It ends only through the two break
                // statements below, one for the end of the time window and one for the renderer
                // stopping.
                while (true)
                {
                    LateBinding timeBinding = new LateBinding("GetTimeInBpms");
                    timeBinding.obj = Microsoft.JScript.Convert.ToObject(Timeline, engine);
                    // Relational returns a negative number only when the timeline time is less
                    // than duration plus startbpm, so the loop breaks as soon as that end point is
                    // reached. For example, with startbpm 32 and duration 64 it stops once the
                    // timeline reads 96 or more.
                    if (!(new Relational((int)JSToken.LessThan).EvaluateRelational(timeBinding.Call(new object[0], false, false, engine), new Plus().EvaluatePlus(duration, startbpm)) < 0))
                    {
                        break;
                    }
                    // Running is checked again on every frame, so the scene stops partway through
                    // if the renderer stops, not only at the end of its window.
                    LateBinding runningBinding = new LateBinding("Running");
                    runningBinding.obj = Microsoft.JScript.Convert.ToObject(Renderer, engine);
                    if (!Microsoft.JScript.Convert.ToBoolean(runningBinding.GetNonMissingValue()))
                    {
                        break;
                    }
                    // time is the frame time derived from the timeline and startbpm. The scene
                    // update, camera, particles, blur pulses, logo reveal and both fades all read
                    // this one value, so they stay in step.
                    NumericBinary minus = new NumericBinary((int)JSToken.Minus);
                    // The timeline is read a second time here, rather than reusing the value from
                    // the loop test, and time comes from this second reading. With startbpm 32 and
                    // a timeline reading of 40, time is 8.
                    LateBinding binding1 = new LateBinding("GetTimeInBpms");
                    binding1.obj = Microsoft.JScript.Convert.ToObject(Timeline, engine);
                    object time = minus.EvaluateNumericBinary(binding1.Call(new object[0], false, false, engine), startbpm);
                    // This starts the first pass, which renders into Tent1_rt1, and the clear that
                    // follows empties that target before the scene is drawn.
                    LateBinding binding2 = new LateBinding("Begin");
                    binding2.obj = Microsoft.JScript.Convert.ToObject(Renderer, engine);
                    binding2.Call(new object[] { Tent1_rt1 }, false, false, engine);
                    LateBinding binding3 = new LateBinding("ClearRenderTarget");
                    binding3.obj = Microsoft.JScript.Convert.ToObject(Renderer, engine);
                    binding3.Call(new object[0], false, false, engine);
                    // Update and then ActivateCamera both get the same time on the scene object,
                    // so the camera is set from the scene state for this frame.
                    LateBinding binding4 = new LateBinding("Update");
                    binding4.obj = Microsoft.JScript.Convert.ToObject(Tent1_scene, engine);
                    binding4.Call(new object[] { time }, false, false, engine);
                    LateBinding binding5 = new LateBinding("ActivateCamera");
                    binding5.obj = Microsoft.JScript.Convert.ToObject(Tent1_scene, engine);
                    binding5.Call(new object[] { time }, false, false, engine);
                    // CurrentIndex is not a local variable. It is a member of the shared script
                    // scope, and each loop resets it to 0 and steps it with the postfix increment
                    // until it is no longer less than Tent1_count. With Tent1_count at 3 the loop
                    // visits 0, 1 and 2 and leaves CurrentIndex at 3. A count of 0 skips the loop
                    // body.
                    for (CurrentIndex = 0; new Relational((int)JSToken.LessThan).EvaluateRelational(CurrentIndex, Tent1_count) < 0; CurrentIndex = new PostOrPrefixOperator(1).EvaluatePostOrPrefix(ref CurrentIndex))
                    {
                        LateBinding binding6 = new LateBinding("Update");
                        // CallValue with the brackets flag set reads Tent1_systems[CurrentIndex]
                        // in the current scope. Update is then called on that element with the
                        // frame time.
                        binding6.obj = Microsoft.JScript.Convert.ToObject(LateBinding.CallValue(((Microsoft.JScript.IActivationObject)engine.ScriptObjectStackTop()).GetDefaultThisObject(), Tent1_systems, new object[] { CurrentIndex }, false, true, engine), engine);
                        binding6.Call(new object[] { time }, false, false, engine);
                    }
                    // Rendering runs as a second, separate loop, so every system is updated for
                    // this frame before any of them is drawn.
                    for (CurrentIndex = 0; new Relational((int)JSToken.LessThan).EvaluateRelational(CurrentIndex, Tent1_count) < 0; CurrentIndex = new PostOrPrefixOperator(1).EvaluatePostOrPrefix(ref CurrentIndex))
                    {
                        LateBinding binding7 = new LateBinding("Render");
                        binding7.obj = Microsoft.JScript.Convert.ToObject(LateBinding.CallValue(((Microsoft.JScript.IActivationObject)engine.ScriptObjectStackTop()).GetDefaultThisObject(), Tent1_systems, new object[] { CurrentIndex }, false, true, engine), engine);
                        binding7.Call(new object[] { time }, false, false, engine);
                    }
                    // End closes the first pass. The second pass then starts on Tent1_srcrt with
                    // its own clear.
                    LateBinding binding8 = new LateBinding("End");
                    binding8.obj = Microsoft.JScript.Convert.ToObject(Renderer, engine);
                    binding8.Call(new object[0], false, false, engine);
                    LateBinding binding9 = new LateBinding("Begin");
                    binding9.obj = Microsoft.JScript.Convert.ToObject(Renderer, engine);
                    binding9.Call(new object[] { Tent1_srcrt }, false, false, engine);
                    LateBinding binding10 = new LateBinding("ClearRenderTarget");
                    binding10.obj = Microsoft.JScript.Convert.ToObject(Renderer, engine);
                    binding10.Call(new object[0], false, false, engine);
                    // Both sprites and then the gradient call UpdateShape before Render, so each
                    // shape is rebuilt from its current properties before it is drawn into
                    // Tent1_srcrt.
                    LateBinding binding11 = new LateBinding("UpdateShape");
                    binding11.obj = Microsoft.JScript.Convert.ToObject(Tent1_sprite1, engine);
                    binding11.Call(new object[0], false, false, engine);
                    LateBinding binding12 = new LateBinding("UpdateShape");
                    binding12.obj = Microsoft.JScript.Convert.ToObject(Tent1_sprite2, engine);
                    binding12.Call(new object[0], false, false, engine);
                    LateBinding binding13 = new LateBinding("Render");
                    binding13.obj = Microsoft.JScript.Convert.ToObject(Tent1_sprite1, engine);
                    binding13.Call(new object[0], false, false, engine);
                    LateBinding binding14 = new LateBinding("Render");
                    binding14.obj = Microsoft.JScript.Convert.ToObject(Tent1_sprite2, engine);
                    binding14.Call(new object[0], false, false, engine);
                    LateBinding binding15 = new LateBinding("UpdateShape");
                    binding15.obj = Microsoft.JScript.Convert.ToObject(Tent1_gradient, engine);
                    binding15.Call(new object[0], false, false, engine);
                    LateBinding binding16 = new LateBinding("Render");
                    binding16.obj = Microsoft.JScript.Convert.ToObject(Tent1_gradient, engine);
                    binding16.Call(new object[0], false, false, engine);
                    // The second pass must be closed with End before the blur calls read from
                    // Tent1_srcrt.
                    LateBinding binding17 = new LateBinding("End");
                    binding17.obj = Microsoft.JScript.Convert.ToObject(Renderer, engine);
                    binding17.Call(new object[0], false, false, engine);
                    // The blur settings are 3, then 0.005 + fast×0.005 + slow×0.006, then 1.61 +
                    // fast + slow×0.6, where fast and slow are the two pulse curves at time mod 4
                    // and time mod 16. For example, at time 17 the curves are read at 1 and 1. If
                    // fast gives 1 and slow gives 0 there, the values are 0.01 and 2.61. If both
                    // give 0, the values are 0.005 and 1.61.
                    LateBinding binding18 = new LateBinding("BlurX");
                    binding18.obj = Microsoft.JScript.Convert.ToObject(Renderer, engine);
                    binding18.Call(new object[] { Tent1_srcrt, Tent1_resrt, Tent1_glow1, Tent1_glow2, 3, 0.005 + fastPulse.EvalF((float)Microsoft.JScript.Convert.ToNumber(new NumericBinary((int)JSToken.Modulo).EvaluateNumericBinary(time, 4)))*0.005 + slowPulse.EvalF((float)Microsoft.JScript.Convert.ToNumber(new NumericBinary((int)JSToken.Modulo).EvaluateNumericBinary(time, 16)))*0.006, 1.61 + fastPulse.EvalF((float)Microsoft.JScript.Convert.ToNumber(new NumericBinary((int)JSToken.Modulo).EvaluateNumericBinary(time, 4))) + slowPulse.EvalF((float)Microsoft.JScript.Convert.ToNumber(new NumericBinary((int)JSToken.Modulo).EvaluateNumericBinary(time, 16)))*0.6 }, false, false, engine);
                    // BlurY receives the same two render targets and the same two glow objects in
                    // swapped order, so each pair alternates between the two blur calls. The
                    // settings are recomputed with the identical expression, so both directions
                    // use equal values in this frame.
                    LateBinding binding19 = new LateBinding("BlurY");
                    binding19.obj = Microsoft.JScript.Convert.ToObject(Renderer, engine);
                    binding19.Call(new object[] { Tent1_resrt, Tent1_srcrt, Tent1_glow2, Tent1_glow1, 3, 0.005 + fastPulse.EvalF((float)Microsoft.JScript.Convert.ToNumber(new NumericBinary((int)JSToken.Modulo).EvaluateNumericBinary(time, 4)))*0.005 + slowPulse.EvalF((float)Microsoft.JScript.Convert.ToNumber(new NumericBinary((int)JSToken.Modulo).EvaluateNumericBinary(time, 16)))*0.006, 1.61 + fastPulse.EvalF((float)Microsoft.JScript.Convert.ToNumber(new NumericBinary((int)JSToken.Modulo).EvaluateNumericBinary(time, 4))) + slowPulse.EvalF((float)Microsoft.JScript.Convert.ToNumber(new NumericBinary((int)JSToken.Modulo).EvaluateNumericBinary(time, 16)))*0.6 }, false, false, engine);
                    // Begin is called here with no arguments, unlike the two earlier passes, and
                    // the clear is given the three values 15, 9 and 1 instead of none.
                    LateBinding binding20 = new LateBinding("Begin");
                    binding20.obj = Microsoft.JScript.Convert.ToObject(Renderer, engine);
                    binding20.Call(new object[0], false, false, engine);
                    LateBinding binding21 = new LateBinding("ClearRenderTarget");
                    binding21.obj = Microsoft.JScript.Convert.ToObject(Renderer, engine);
                    binding21.Call(new object[] { 15, 9, 1 }, false, false, engine);
                    // The two sprites are reshaped and drawn a second time in this third pass,
                    // after having been drawn into Tent1_srcrt earlier in the frame.
                    LateBinding binding22 = new LateBinding("UpdateShape");
                    binding22.obj = Microsoft.JScript.Convert.ToObject(Tent1_sprite1, engine);
                    binding22.Call(new object[0], false, false, engine);
                    LateBinding binding23 = new LateBinding("UpdateShape");
                    binding23.obj = Microsoft.JScript.Convert.ToObject(Tent1_sprite2, engine);
                    binding23.Call(new object[0], false, false, engine);
                    LateBinding binding24 = new LateBinding("Render");
                    binding24.obj = Microsoft.JScript.Convert.ToObject(Tent1_sprite1, engine);
                    binding24.Call(new object[0], false, false, engine);
                    LateBinding binding25 = new LateBinding("Render");
                    binding25.obj = Microsoft.JScript.Convert.ToObject(Tent1_sprite2, engine);
                    binding25.Call(new object[0], false, false, engine);
                    // Tent1_glow1, which both blur calls also received, has its XPos, YPos and
                    // Intensity set to the same fixed values on every frame before it is reshaped
                    // and drawn.
                    LateBinding binding26 = new LateBinding("XPos");
                    binding26.obj = Microsoft.JScript.Convert.ToObject(Tent1_glow1, engine);
                    binding26.SetValue(0.46875);
                    LateBinding binding27 = new LateBinding("YPos");
                    binding27.obj = Microsoft.JScript.Convert.ToObject(Tent1_glow1, engine);
                    binding27.SetValue(0.46875);
                    LateBinding binding28 = new LateBinding("Intensity");
                    binding28.obj = Microsoft.JScript.Convert.ToObject(Tent1_glow1, engine);
                    binding28.SetValue(1);
                    LateBinding binding29 = new LateBinding("UpdateShape");
                    binding29.obj = Microsoft.JScript.Convert.ToObject(Tent1_glow1, engine);
                    binding29.Call(new object[0], false, false, engine);
                    LateBinding binding30 = new LateBinding("Render");
                    binding30.obj = Microsoft.JScript.Convert.ToObject(Tent1_glow1, engine);
                    binding30.Call(new object[0], false, false, engine);
                    // EvalF is computed again for each of the five tests with the same time. A
                    // single result can equal at most one of 1 through 5, so at most one logo
                    // stage is drawn per frame, and any other result draws no logo.
                    if (logoStages.EvalF((float)Microsoft.JScript.Convert.ToNumber(time))== 1)
                    {
                        // In every stage Width is 0.8 times TU2 and XPos is half of Width. TU1,
                        // TV1 and YPos stay at 0, 0 and 0.75, and TV2 and Height stay fixed. In
                        // this stage TU2 is 0.2265625, which gives a Width of 0.18125 and an XPos
                        // of 0.090625.
                        LateBinding binding31 = new LateBinding("XPos");
                        binding31.obj = Microsoft.JScript.Convert.ToObject(Tent1_logo, engine);
                        binding31.SetValue(0.09062500000000001);
                        LateBinding binding32 = new LateBinding("YPos");
                        binding32.obj = Microsoft.JScript.Convert.ToObject(Tent1_logo, engine);
                        binding32.SetValue(0.75);
                        LateBinding binding33 = new LateBinding("TU1");
                        binding33.obj = Microsoft.JScript.Convert.ToObject(Tent1_logo, engine);
                        binding33.SetValue(0.0);
                        LateBinding binding34 = new LateBinding("TV1");
                        binding34.obj = Microsoft.JScript.Convert.ToObject(Tent1_logo, engine);
                        binding34.SetValue(0.0);
                        LateBinding binding35 = new LateBinding("TU2");
                        binding35.obj = Microsoft.JScript.Convert.ToObject(Tent1_logo, engine);
                        binding35.SetValue(0.22656250000000003);
                        LateBinding binding36 = new LateBinding("TV2");
                        binding36.obj = Microsoft.JScript.Convert.ToObject(Tent1_logo, engine);
                        binding36.SetValue(1.0);
                        LateBinding binding37 = new LateBinding("Width");
                        binding37.obj = Microsoft.JScript.Convert.ToObject(Tent1_logo, engine);
                        binding37.SetValue(0.18125000000000002);
                        LateBinding binding38 = new LateBinding("Height");
                        binding38.obj = Microsoft.JScript.Convert.ToObject(Tent1_logo, engine);
                        binding38.SetValue(1.0666666666666667);
                        LateBinding binding39 = new LateBinding("UpdateShape");
                        binding39.obj = Microsoft.JScript.Convert.ToObject(Tent1_logo, engine);
                        binding39.Call(new object[0], false, false, engine);
                        // BlendMode is set after UpdateShape but before Render in every stage, so
                        // it is in place for the draw.
                        LateBinding binding40 = new LateBinding("BlendMode");
                        binding40.obj = Microsoft.JScript.Convert.ToObject(Tent1_logo, engine);
                        binding40.SetValue(1);
                        LateBinding binding41 = new LateBinding("Render");
                        binding41.obj = Microsoft.JScript.Convert.ToObject(Tent1_logo, engine);
                        binding41.Call(new object[0], false, false, engine);
                    }
                    if (logoStages.EvalF((float)Microsoft.JScript.Convert.ToNumber(time))== 2)
                    {
                        // In stage 2, TU2 is 0.40234375, so Width is 0.321875 and XPos is half of
                        // that, 0.1609375.
                        LateBinding binding42 = new LateBinding("XPos");
                        binding42.obj = Microsoft.JScript.Convert.ToObject(Tent1_logo, engine);
                        binding42.SetValue(0.1609375);
                        LateBinding binding43 = new LateBinding("YPos");
                        binding43.obj = Microsoft.JScript.Convert.ToObject(Tent1_logo, engine);
                        binding43.SetValue(0.75);
                        LateBinding binding44 = new LateBinding("TU1");
                        binding44.obj = Microsoft.JScript.Convert.ToObject(Tent1_logo, engine);
                        binding44.SetValue(0.0);
                        LateBinding binding45 = new LateBinding("TV1");
                        binding45.obj = Microsoft.JScript.Convert.ToObject(Tent1_logo, engine);
                        binding45.SetValue(0.0);
                        LateBinding binding46 = new LateBinding("TU2");
                        binding46.obj = Microsoft.JScript.Convert.ToObject(Tent1_logo, engine);
                        binding46.SetValue(0.40234375);
                        LateBinding binding47 = new LateBinding("TV2");
                        binding47.obj = Microsoft.JScript.Convert.ToObject(Tent1_logo, engine);
                        binding47.SetValue(1.0);
                        LateBinding binding48 = new LateBinding("Width");
                        binding48.obj = Microsoft.JScript.Convert.ToObject(Tent1_logo, engine);
                        binding48.SetValue(0.321875);
                        LateBinding binding49 = new LateBinding("Height");
                        binding49.obj = Microsoft.JScript.Convert.ToObject(Tent1_logo, engine);
                        binding49.SetValue(1.0666666666666667);
                        LateBinding binding50 = new LateBinding("UpdateShape");
                        binding50.obj = Microsoft.JScript.Convert.ToObject(Tent1_logo, engine);
                        binding50.Call(new object[0], false, false, engine);
                        LateBinding binding51 = new LateBinding("BlendMode");
                        binding51.obj = Microsoft.JScript.Convert.ToObject(Tent1_logo, engine);
                        binding51.SetValue(1);
                        LateBinding binding52 = new LateBinding("Render");
                        binding52.obj = Microsoft.JScript.Convert.ToObject(Tent1_logo, engine);
                        binding52.Call(new object[0], false, false, engine);
                    }
                    if (logoStages.EvalF((float)Microsoft.JScript.Convert.ToNumber(time))== 3)
                    {
                        // In stage 3, TU2 is 0.578125, so Width is 0.4625 and XPos is 0.23125.
                        LateBinding binding53 = new LateBinding("XPos");
                        binding53.obj = Microsoft.JScript.Convert.ToObject(Tent1_logo, engine);
                        binding53.SetValue(0.23125);
                        LateBinding binding54 = new LateBinding("YPos");
                        binding54.obj = Microsoft.JScript.Convert.ToObject(Tent1_logo, engine);
                        binding54.SetValue(0.75);
                        LateBinding binding55 = new LateBinding("TU1");
                        binding55.obj = Microsoft.JScript.Convert.ToObject(Tent1_logo, engine);
                        binding55.SetValue(0.0);
                        LateBinding binding56 = new LateBinding("TV1");
                        binding56.obj = Microsoft.JScript.Convert.ToObject(Tent1_logo, engine);
                        binding56.SetValue(0.0);
                        LateBinding binding57 = new LateBinding("TU2");
                        binding57.obj = Microsoft.JScript.Convert.ToObject(Tent1_logo, engine);
                        binding57.SetValue(0.578125);
                        LateBinding binding58 = new LateBinding("TV2");
                        binding58.obj = Microsoft.JScript.Convert.ToObject(Tent1_logo, engine);
                        binding58.SetValue(1.0);
                        LateBinding binding59 = new LateBinding("Width");
                        binding59.obj = Microsoft.JScript.Convert.ToObject(Tent1_logo, engine);
                        binding59.SetValue(0.4625);
                        LateBinding binding60 = new LateBinding("Height");
                        binding60.obj = Microsoft.JScript.Convert.ToObject(Tent1_logo, engine);
                        binding60.SetValue(1.0666666666666667);
                        LateBinding binding61 = new LateBinding("UpdateShape");
                        binding61.obj = Microsoft.JScript.Convert.ToObject(Tent1_logo, engine);
                        binding61.Call(new object[0], false, false, engine);
                        LateBinding binding62 = new LateBinding("BlendMode");
                        binding62.obj = Microsoft.JScript.Convert.ToObject(Tent1_logo, engine);
                        binding62.SetValue(1);
                        LateBinding binding63 = new LateBinding("Render");
                        binding63.obj = Microsoft.JScript.Convert.ToObject(Tent1_logo, engine);
                        binding63.Call(new object[0], false, false, engine);
                    }
                    if (logoStages.EvalF((float)Microsoft.JScript.Convert.ToNumber(time))== 4)
                    {
                        // In stage 4, TU2 is 0.76953125, so Width is 0.615625 and XPos is
                        // 0.3078125.
                        LateBinding binding64 = new LateBinding("XPos");
                        binding64.obj = Microsoft.JScript.Convert.ToObject(Tent1_logo, engine);
                        binding64.SetValue(0.30781250000000004);
                        LateBinding binding65 = new LateBinding("YPos");
                        binding65.obj = Microsoft.JScript.Convert.ToObject(Tent1_logo, engine);
                        binding65.SetValue(0.75);
                        LateBinding binding66 = new LateBinding("TU1");
                        binding66.obj = Microsoft.JScript.Convert.ToObject(Tent1_logo, engine);
                        binding66.SetValue(0.0);
                        LateBinding binding67 = new LateBinding("TV1");
                        binding67.obj = Microsoft.JScript.Convert.ToObject(Tent1_logo, engine);
                        binding67.SetValue(0.0);
                        LateBinding binding68 = new LateBinding("TU2");
                        binding68.obj = Microsoft.JScript.Convert.ToObject(Tent1_logo, engine);
                        binding68.SetValue(0.7695312500000001);
                        LateBinding binding69 = new LateBinding("TV2");
                        binding69.obj = Microsoft.JScript.Convert.ToObject(Tent1_logo, engine);
                        binding69.SetValue(1.0);
                        LateBinding binding70 = new LateBinding("Width");
                        binding70.obj = Microsoft.JScript.Convert.ToObject(Tent1_logo, engine);
                        binding70.SetValue(0.6156250000000001);
                        LateBinding binding71 = new LateBinding("Height");
                        binding71.obj = Microsoft.JScript.Convert.ToObject(Tent1_logo, engine);
                        binding71.SetValue(1.0666666666666667);
                        LateBinding binding72 = new LateBinding("UpdateShape");
                        binding72.obj = Microsoft.JScript.Convert.ToObject(Tent1_logo, engine);
                        binding72.Call(new object[0], false, false, engine);
                        LateBinding binding73 = new LateBinding("BlendMode");
                        binding73.obj = Microsoft.JScript.Convert.ToObject(Tent1_logo, engine);
                        binding73.SetValue(1);
                        LateBinding binding74 = new LateBinding("Render");
                        binding74.obj = Microsoft.JScript.Convert.ToObject(Tent1_logo, engine);
                        binding74.Call(new object[0], false, false, engine);
                    }
                    if (logoStages.EvalF((float)Microsoft.JScript.Convert.ToNumber(time))== 5)
                    {
                        // In stage 5, the full texture width is used with TU2 at 1.0, so Width is
                        // 0.8 and XPos is 0.4.
                        LateBinding binding75 = new LateBinding("XPos");
                        binding75.obj = Microsoft.JScript.Convert.ToObject(Tent1_logo, engine);
                        binding75.SetValue(0.4);
                        LateBinding binding76 = new LateBinding("YPos");
                        binding76.obj = Microsoft.JScript.Convert.ToObject(Tent1_logo, engine);
                        binding76.SetValue(0.75);
                        LateBinding binding77 = new LateBinding("TU1");
                        binding77.obj = Microsoft.JScript.Convert.ToObject(Tent1_logo, engine);
                        binding77.SetValue(0.0);
                        LateBinding binding78 = new LateBinding("TV1");
                        binding78.obj = Microsoft.JScript.Convert.ToObject(Tent1_logo, engine);
                        binding78.SetValue(0.0);
                        LateBinding binding79 = new LateBinding("TU2");
                        binding79.obj = Microsoft.JScript.Convert.ToObject(Tent1_logo, engine);
                        binding79.SetValue(1.0);
                        LateBinding binding80 = new LateBinding("TV2");
                        binding80.obj = Microsoft.JScript.Convert.ToObject(Tent1_logo, engine);
                        binding80.SetValue(1.0);
                        LateBinding binding81 = new LateBinding("Width");
                        binding81.obj = Microsoft.JScript.Convert.ToObject(Tent1_logo, engine);
                        binding81.SetValue(0.8);
                        LateBinding binding82 = new LateBinding("Height");
                        binding82.obj = Microsoft.JScript.Convert.ToObject(Tent1_logo, engine);
                        binding82.SetValue(1.0666666666666667);
                        LateBinding binding83 = new LateBinding("UpdateShape");
                        binding83.obj = Microsoft.JScript.Convert.ToObject(Tent1_logo, engine);
                        binding83.Call(new object[0], false, false, engine);
                        LateBinding binding84 = new LateBinding("BlendMode");
                        binding84.obj = Microsoft.JScript.Convert.ToObject(Tent1_logo, engine);
                        binding84.SetValue(1);
                        LateBinding binding85 = new LateBinding("Render");
                        binding85.obj = Microsoft.JScript.Convert.ToObject(Tent1_logo, engine);
                        binding85.Call(new object[0], false, false, engine);
                    }
                    // This is the fade at the start of the scene. It applies only while time is
                    // below 4, with the FadeDown amount computed from time and 4.0.
                    if (new Relational((int)JSToken.LessThan).EvaluateRelational(time, 4) < 0)
                    {
                        LateBinding binding86 = new LateBinding("FadeDown");
                        binding86.obj = Microsoft.JScript.Convert.ToObject(Renderer, engine);
                        // The argument is 1 − time/4. For example, time 0 gives 1, time 1 gives
                        // 0.75 and time 3 gives 0.25, and it falls toward 0 as time nears 4.
                        binding86.Call(new object[] { new NumericBinary((int)JSToken.Minus).EvaluateNumericBinary(1, new NumericBinary((int)JSToken.Divide).EvaluateNumericBinary(time, 4.0)) }, false, false, engine);
                    }
                    // This is the fade at the end of the scene. It applies once time is past a
                    // point derived from duration and 4, with the amount computed from time,
                    // duration and 4. The two fade tests are separate, so if duration is short
                    // enough for both windows to overlap, FadeDown is called twice in the same
                    // frame.
                    if (new Relational((int)JSToken.GreaterThan).EvaluateRelational(time, new NumericBinary((int)JSToken.Minus).EvaluateNumericBinary(duration, 4)) > 0)
                    {
                        LateBinding binding87 = new LateBinding("FadeDown");
                        binding87.obj = Microsoft.JScript.Convert.ToObject(Renderer, engine);
                        // The argument is (time − duration + 4)/4, which rises from 0 at duration
                        // − 4 toward 1 at duration. For example, with duration 64 and time 62 it
                        // is (62 − 64 + 4)/4 = 0.5.
                        binding87.Call(new object[] { new NumericBinary((int)JSToken.Divide).EvaluateNumericBinary(new Plus().EvaluatePlus(new NumericBinary((int)JSToken.Minus).EvaluateNumericBinary(time, duration), 4), 4.0) }, false, false, engine);
                    }
                    // End closes the third pass before Present is called, so the frame is shown
                    // only after all its drawing, including the fades, is complete.
                    LateBinding binding88 = new LateBinding("End");
                    binding88.obj = Microsoft.JScript.Convert.ToObject(Renderer, engine);
                    binding88.Call(new object[0], false, false, engine);
                    LateBinding binding89 = new LateBinding("Present");
                    binding89.obj = Microsoft.JScript.Convert.ToObject(Renderer, engine);
                    binding89.Call(new object[0], false, false, engine);
                }
            }
        }
    }
}
