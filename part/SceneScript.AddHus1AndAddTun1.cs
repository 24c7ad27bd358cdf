/*
 * Runs two timed scenes. Each is a blocking per-frame loop that drives renderer, timeline and
 * scene objects held in SceneScript statics through JScript late binding. Each method returns at
 * once if the renderer is not running. Otherwise it loops until the timeline time in beats reaches
 * startbpm plus duration, or until the renderer stops. Every frame it derives a scene-relative
 * time, renders offscreen passes into render targets, draws the visible frame, optionally fades
 * it, and finishes with End and Present. The late-binding helpers are created once per call and
 * pointed at their target with .obj before each use, so each target object is read from its static
 * afresh every frame.
 */
using Dynamics;
using Microsoft.JScript;
using Microsoft.JScript.Vsa;
using System.Drawing;

public partial class SceneScript : GlobalScope
{
  /// <summary>
  /// Plays the first scene between startbpm and startbpm + duration beats. Each frame does three
  /// things. It renders AddHus1_scene into AddHus1_rt1. It draws the twirl-driven grid into
  /// AddHus1_rt2. It then draws AddHus1_scensprite2 twice, one credit overlay and an optional fade.
  /// The method does not return until the time window ends or the renderer stops.
  /// </summary>
  [JSFunction(JSFunctionAttributeEnum.HasThisObject | JSFunctionAttributeEnum.HasEngine)]
  public static void AddHus1(object @this, VsaEngine engine, object startbpm, object duration)
  {
    // Each helper is bound to one member name here; its target object is set later through .obj,
    // just before each call, so one helper is never shared between two steps.
    LateBinding entryRunning = new LateBinding("Running");
    LateBinding endCheckTime = new LateBinding("GetTimeInBpms");
    Microsoft.JScript.Plus plus = new Microsoft.JScript.Plus();
    Microsoft.JScript.Relational lessThan = new Microsoft.JScript.Relational((int)JSToken.LessThan);
    LateBinding frameRunning = new LateBinding("Running");
    LateBinding frameTime = new LateBinding("GetTimeInBpms");
    NumericBinary minus = new NumericBinary((int)JSToken.Minus);
    LateBinding twirl1XPos = new LateBinding("xPos");
    LateBinding twirl1YPos = new LateBinding("yPos");
    LateBinding twirl2XPos = new LateBinding("xPos");
    LateBinding twirl2YPos = new LateBinding("yPos");
    LateBinding twirl1Strength = new LateBinding("Strength");
    NumericBinary twirl1Multiply = new NumericBinary((int)JSToken.Multiply);
    LateBinding twirl2Strength = new LateBinding("Strength");
    NumericBinary twirl2Multiply = new NumericBinary((int)JSToken.Multiply);
    LateBinding twirl1Radius = new LateBinding("Radius");
    LateBinding twirl2Radius = new LateBinding("Radius");
    NumericBinary divide = new NumericBinary((int)JSToken.Divide);
    LateBinding gridXPos = new LateBinding("xPos");
    LateBinding gridYPos = new LateBinding("yPos");
    LateBinding gridZoom = new LateBinding("Zoom");
    LateBinding gridUpdate = new LateBinding("Update");
    LateBinding beginScenePass = new LateBinding("Begin");
    LateBinding clearScenePass = new LateBinding("ClearRenderTarget");
    LateBinding sceneUpdate = new LateBinding("Update");
    LateBinding sceneRender = new LateBinding("Render");
    LateBinding endScenePass = new LateBinding("End");
    LateBinding beginGridPass = new LateBinding("Begin");
    LateBinding clearGridPass = new LateBinding("ClearRenderTarget");
    LateBinding sceneSpriteUpdateShape = new LateBinding("UpdateShape");
    LateBinding gridUpdateShape = new LateBinding("UpdateShape");
    LateBinding gridRender = new LateBinding("Render");
    LateBinding endGridPass = new LateBinding("End");
    LateBinding beginFrame = new LateBinding("Begin");
    LateBinding clearFrame = new LateBinding("ClearRenderTarget");
    LateBinding sprite2Height = new LateBinding("Height");
    LateBinding sprite2Width = new LateBinding("Width");
    LateBinding sprite2Angle = new LateBinding("Angle");
    LateBinding sprite2UpdateShape = new LateBinding("UpdateShape");
    LateBinding sprite2Render = new LateBinding("Render");
    LateBinding mirroredHeight = new LateBinding("Height");
    LateBinding mirroredWidth = new LateBinding("Width");
    LateBinding mirroredAngle = new LateBinding("Angle");
    LateBinding mirroredUpdateShape = new LateBinding("UpdateShape");
    LateBinding mirroredRender = new LateBinding("Render");
    NumericBinary credsTimeMultiply = new NumericBinary((int)JSToken.Multiply);
    NumericBinary credsSpanMultiply = new NumericBinary((int)JSToken.Multiply);
    Microsoft.JScript.Relational credsLessThan = new Microsoft.JScript.Relational((int)JSToken.LessThan);
    LateBinding creds1UpdateShape = new LateBinding("UpdateShape");
    LateBinding creds1Render = new LateBinding("Render");
    LateBinding creds2UpdateShape = new LateBinding("UpdateShape");
    LateBinding creds2Render = new LateBinding("Render");
    LateBinding fadeUp = new LateBinding("FadeUp");
    LateBinding endFrame = new LateBinding("End");
    LateBinding present = new LateBinding("Present");
    // Entry guard: if the renderer is not running, the method returns before the fade and ramp
    // functions are built and before any frame is drawn.
    entryRunning.obj = Microsoft.JScript.Convert.ToObject(SceneScript.Renderer, engine);
    if (!Microsoft.JScript.Convert.ToBoolean(entryRunning.GetNonMissingValue()))
      return;
    // fadeTap and twirlRamp are built once per call and evaluated every frame; they are rebuilt on
    // the next call rather than reused across calls.
    CompositeFunction fadeTap = new CompositeFunction();
    fadeTap.Functions.Add(new TapFunction(5.25f, 0.6f, 0.8f));
    CompositeFunction twirlRamp = new CompositeFunction();
    twirlRamp.Functions.Add(new LinearInterpolator(16f, 32f, 0f, 5f));
    // The loop has two exits. It ends when the timeline reaches the scene's end beat, and also
    // when the renderer stops running, even in mid-scene.
    while (true)
    {
      endCheckTime.obj = Microsoft.JScript.Convert.ToObject(SceneScript.Timeline, engine);
      // Exit once GetTimeInBpms is no longer below duration + startbpm; for example, with startbpm
      // 64 and duration 32 the last frame drawn is the one read before the timeline reaches 96.
      if (!(lessThan.EvaluateRelational(endCheckTime.Call(new object[0], false, false, engine), plus.EvaluatePlus(duration, startbpm)) < 0.0))
        break;
      frameRunning.obj = Microsoft.JScript.Convert.ToObject(SceneScript.Renderer, engine);
      if (!Microsoft.JScript.Convert.ToBoolean(frameRunning.GetNonMissingValue()))
        break;
      // time is the scene-relative time, derived from the current timeline beat and startbpm.
      // All per-frame animation below is keyed to it and not to absolute beats.
      frameTime.obj = Microsoft.JScript.Convert.ToObject(SceneScript.Timeline, engine);
      object time = minus.EvaluateNumericBinary(frameTime.Call(new object[0], false, false, engine), startbpm);
      // Twirl centres and radii are rewritten with the same constants every frame; only the two
      // strengths below change over time.
      twirl1XPos.obj = Microsoft.JScript.Convert.ToObject(SceneScript.AddHus1_twirl1, engine);
      twirl1XPos.SetValue(0.5);
      twirl1YPos.obj = Microsoft.JScript.Convert.ToObject(SceneScript.AddHus1_twirl1, engine);
      twirl1YPos.SetValue(0.5);
      twirl2XPos.obj = Microsoft.JScript.Convert.ToObject(SceneScript.AddHus1_twirl2, engine);
      twirl2XPos.SetValue(0.2);
      twirl2YPos.obj = Microsoft.JScript.Convert.ToObject(SceneScript.AddHus1_twirl2, engine);
      twirl2YPos.SetValue(0.4);
      twirl1Strength.obj = Microsoft.JScript.Convert.ToObject(SceneScript.AddHus1_twirl1, engine);
      // Strength is 2 * cos(time * 0.4) scaled by the ramp at time; at time 0, cos is 1, so the
      // strength is twice the ramp's value there.
      twirl1Strength.SetValue(2.0 * MathObject.cos(Microsoft.JScript.Convert.ToNumber(twirl1Multiply.EvaluateNumericBinary(time, 0.4))) * twirlRamp.EvalF((float) Microsoft.JScript.Convert.ToNumber(time)));
      twirl2Strength.obj = Microsoft.JScript.Convert.ToObject(SceneScript.AddHus1_twirl2, engine);
      // The second twirl uses the opposite sign and half the rate (time * 0.2), so the two twirls
      // drift out of phase as time grows.
      twirl2Strength.SetValue(-2.0 * MathObject.cos(Microsoft.JScript.Convert.ToNumber(twirl2Multiply.EvaluateNumericBinary(time, 0.2))) * twirlRamp.EvalF((float) Microsoft.JScript.Convert.ToNumber(time)));
      twirl1Radius.obj = Microsoft.JScript.Convert.ToObject(SceneScript.AddHus1_twirl1, engine);
      twirl1Radius.SetValue(0.7);
      twirl2Radius.obj = Microsoft.JScript.Convert.ToObject(SceneScript.AddHus1_twirl2, engine);
      twirl2Radius.SetValue(0.7);
      // sceneTime is a second time value derived from time with the constant 3. It feeds the
      // scene update, the credit switch and the fade.
      object sceneTime = divide.EvaluateNumericBinary(time, 3.0);
      // The grid is placed and zoomed with fixed values, then updated before any pass that draws
      // it.
      gridXPos.obj = Microsoft.JScript.Convert.ToObject(SceneScript.AddHus1_grid, engine);
      gridXPos.SetValue(0.5);
      gridYPos.obj = Microsoft.JScript.Convert.ToObject(SceneScript.AddHus1_grid, engine);
      gridYPos.SetValue(0.5);
      gridZoom.obj = Microsoft.JScript.Convert.ToObject(SceneScript.AddHus1_grid, engine);
      gridZoom.SetValue(1);
      gridUpdate.obj = Microsoft.JScript.Convert.ToObject(SceneScript.AddHus1_grid, engine);
      gridUpdate.Call(new object[0], false, false, engine);
      // First offscreen pass: everything between this Begin and the matching End goes into
      // AddHus1_rt1, which is cleared to black first.
      beginScenePass.obj = Microsoft.JScript.Convert.ToObject(SceneScript.Renderer, engine);
      beginScenePass.Call(new object[1]
      {
        SceneScript.AddHus1_rt1
      }, false, false, engine);
      clearScenePass.obj = Microsoft.JScript.Convert.ToObject(SceneScript.Renderer, engine);
      clearScenePass.Call(new object[1]
      {
        Color.FromArgb(0, 0, 0)
      }, false, false, engine);
      // The scene is advanced with sceneTime, a third of time, so at time 9 it is updated with 3.
      sceneUpdate.obj = Microsoft.JScript.Convert.ToObject(SceneScript.AddHus1_scene, engine);
      sceneUpdate.Call(new object[1]
      {
        sceneTime
      }, false, false, engine);
      sceneRender.obj = Microsoft.JScript.Convert.ToObject(SceneScript.AddHus1_scene, engine);
      sceneRender.Call(new object[0], false, false, engine);
      endScenePass.obj = Microsoft.JScript.Convert.ToObject(SceneScript.Renderer, engine);
      endScenePass.Call(new object[0], false, false, engine);
      // Second offscreen pass into AddHus1_rt2. The sprite's and the grid's shapes are refreshed
      // before the grid is rendered, and the pass is closed with End before the visible frame
      // begins.
      beginGridPass.obj = Microsoft.JScript.Convert.ToObject(SceneScript.Renderer, engine);
      beginGridPass.Call(new object[1]
      {
        SceneScript.AddHus1_rt2
      }, false, false, engine);
      clearGridPass.obj = Microsoft.JScript.Convert.ToObject(SceneScript.Renderer, engine);
      clearGridPass.Call(new object[1]
      {
        Color.FromArgb(0, 0, 0)
      }, false, false, engine);
      sceneSpriteUpdateShape.obj = Microsoft.JScript.Convert.ToObject(SceneScript.AddHus1_scensprite, engine);
      sceneSpriteUpdateShape.Call(new object[0], false, false, engine);
      gridUpdateShape.obj = Microsoft.JScript.Convert.ToObject(SceneScript.AddHus1_grid, engine);
      gridUpdateShape.Call(new object[0], false, false, engine);
      gridRender.obj = Microsoft.JScript.Convert.ToObject(SceneScript.AddHus1_grid, engine);
      gridRender.Call(new object[0], false, false, engine);
      endGridPass.obj = Microsoft.JScript.Convert.ToObject(SceneScript.Renderer, engine);
      endGridPass.Call(new object[0], false, false, engine);
      // Begin with no render target, unlike the two offscreen passes above; the clear that follows
      // uses a three-argument Color.FromArgb, which is opaque with red 24 and no green or blue.
      beginFrame.obj = Microsoft.JScript.Convert.ToObject(SceneScript.Renderer, engine);
      beginFrame.Call(new object[0], false, false, engine);
      clearFrame.obj = Microsoft.JScript.Convert.ToObject(SceneScript.Renderer, engine);
      clearFrame.Call(new object[1]
      {
        Color.FromArgb(24, 0, 0)
      }, false, false, engine);
      // The sprite is set to height 1, width 1 and angle 0, its shape is refreshed, and it is
      // drawn.
      sprite2Height.obj = Microsoft.JScript.Convert.ToObject(SceneScript.AddHus1_scensprite2, engine);
      sprite2Height.SetValue(1);
      sprite2Width.obj = Microsoft.JScript.Convert.ToObject(SceneScript.AddHus1_scensprite2, engine);
      sprite2Width.SetValue(1);
      sprite2Angle.obj = Microsoft.JScript.Convert.ToObject(SceneScript.AddHus1_scensprite2, engine);
      sprite2Angle.SetValue(0);
      sprite2UpdateShape.obj = Microsoft.JScript.Convert.ToObject(SceneScript.AddHus1_scensprite2, engine);
      sprite2UpdateShape.Call(new object[0], false, false, engine);
      sprite2Render.obj = Microsoft.JScript.Convert.ToObject(SceneScript.AddHus1_scensprite2, engine);
      sprite2Render.Call(new object[0], false, false, engine);
      // The same sprite object is drawn a second time with its width negated to -1. The properties
      // set here persist on the object, and the next frame resets the width to 1 before the first
      // draw.
      mirroredHeight.obj = Microsoft.JScript.Convert.ToObject(SceneScript.AddHus1_scensprite2, engine);
      mirroredHeight.SetValue(1);
      mirroredWidth.obj = Microsoft.JScript.Convert.ToObject(SceneScript.AddHus1_scensprite2, engine);
      mirroredWidth.SetValue(-1);
      mirroredAngle.obj = Microsoft.JScript.Convert.ToObject(SceneScript.AddHus1_scensprite2, engine);
      mirroredAngle.SetValue(0);
      mirroredUpdateShape.obj = Microsoft.JScript.Convert.ToObject(SceneScript.AddHus1_scensprite2, engine);
      mirroredUpdateShape.Call(new object[0], false, false, engine);
      mirroredRender.obj = Microsoft.JScript.Convert.ToObject(SceneScript.AddHus1_scensprite2, engine);
      mirroredRender.Call(new object[0], false, false, engine);
      // Picks the credit overlay by comparing a value derived from sceneTime and 3 against one
      // derived from 0.5 and duration. Because sceneTime follows time, the overlay shown can
      // change partway through the scene.
      if (credsLessThan.EvaluateRelational(credsTimeMultiply.EvaluateNumericBinary(sceneTime, 3), credsSpanMultiply.EvaluateNumericBinary(0.5, duration)) < 0.0)
      {
        // Multiplying sceneTime by 3 cancels the earlier division, so creds1 is drawn while time
        // is below half of duration; with duration 32, creds1 shows for time under 16 and creds2
        // from 16 on.
        creds1UpdateShape.obj = Microsoft.JScript.Convert.ToObject(SceneScript.AddHus1_creds1, engine);
        creds1UpdateShape.Call(new object[0], false, false, engine);
        creds1Render.obj = Microsoft.JScript.Convert.ToObject(SceneScript.AddHus1_creds1, engine);
        creds1Render.Call(new object[0], false, false, engine);
      }
      else
      {
        // From the halfway point on, creds2 is drawn in place of creds1.
        creds2UpdateShape.obj = Microsoft.JScript.Convert.ToObject(SceneScript.AddHus1_creds2, engine);
        creds2UpdateShape.Call(new object[0], false, false, engine);
        creds2Render.obj = Microsoft.JScript.Convert.ToObject(SceneScript.AddHus1_creds2, engine);
        creds2Render.Call(new object[0], false, false, engine);
      }
      // Convert.ToBoolean on the double treats 0 and NaN as false, so FadeUp runs for any other
      // value, negative ones included.
      if (Microsoft.JScript.Convert.ToBoolean((double) fadeTap.EvalF((float) Microsoft.JScript.Convert.ToNumber(sceneTime))))
      {
        // fadeTap is evaluated a second time for the FadeUp argument; it gets the same sceneTime
        // input as the test above.
        fadeUp.obj = Microsoft.JScript.Convert.ToObject(SceneScript.Renderer, engine);
        fadeUp.Call(new object[1]
        {
          fadeTap.EvalF((float) Microsoft.JScript.Convert.ToNumber(sceneTime))
        }, false, false, engine);
      }
      // End closes the visible frame and Present shows it; both run every frame, whichever credit
      // overlay was drawn and whether or not a fade was applied.
      endFrame.obj = Microsoft.JScript.Convert.ToObject(SceneScript.Renderer, engine);
      endFrame.Call(new object[0], false, false, engine);
      present.obj = Microsoft.JScript.Convert.ToObject(SceneScript.Renderer, engine);
      present.Call(new object[0], false, false, engine);
    }
  }

  /// <summary>
  /// Plays the second scene between startbpm and startbpm + duration beats. Each frame renders
  /// AddTun1_sceneglow into AddTun1_rt1 and blurs it through AddTun1_rt2 and back. It then draws
  /// AddTun1_scene and the AddTun1_glow overlay, applies an optional fade, and presents. It blocks
  /// until the time window ends or the renderer stops.
  /// </summary>
  [JSFunction(JSFunctionAttributeEnum.HasThisObject | JSFunctionAttributeEnum.HasEngine)]
  public static void AddTun1(object @this, VsaEngine engine, object startbpm, object duration)
  {
    // Helpers are bound to member names here and pointed at their target objects through .obj
    // before each use.
    LateBinding entryRunning = new LateBinding("Running");
    LateBinding endCheckTime = new LateBinding("GetTimeInBpms");
    Microsoft.JScript.Plus plus = new Microsoft.JScript.Plus();
    Microsoft.JScript.Relational lessThan = new Microsoft.JScript.Relational((int)JSToken.LessThan);
    LateBinding frameRunning = new LateBinding("Running");
    LateBinding frameTime = new LateBinding("GetTimeInBpms");
    NumericBinary minus = new NumericBinary((int)JSToken.Minus);
    LateBinding beginGlowPass = new LateBinding("Begin");
    LateBinding clearGlowPass = new LateBinding("ClearRenderTarget");
    LateBinding glowSceneUpdate = new LateBinding("Update");
    LateBinding glowSceneRender = new LateBinding("Render");
    LateBinding endGlowPass = new LateBinding("End");
    LateBinding blurX = new LateBinding("BlurX");
    LateBinding blurY = new LateBinding("BlurY");
    LateBinding beginFrame = new LateBinding("Begin");
    LateBinding clearFrame = new LateBinding("ClearRenderTarget");
    LateBinding sceneUpdate = new LateBinding("Update");
    LateBinding sceneRender = new LateBinding("Render");
    LateBinding activateCamera = new LateBinding("ActivateCamera");
    LateBinding glowXPos = new LateBinding("XPos");
    LateBinding glowYPos = new LateBinding("YPos");
    LateBinding glowIntensity = new LateBinding("Intensity");
    LateBinding glowUpdateShape = new LateBinding("UpdateShape");
    LateBinding glowRender = new LateBinding("Render");
    LateBinding fadeUp = new LateBinding("FadeUp");
    LateBinding endFrame = new LateBinding("End");
    LateBinding present = new LateBinding("Present");
    // Entry guard: if the renderer is not running, the method returns before the tap function is
    // built and before any frame is drawn.
    entryRunning.obj = Microsoft.JScript.Convert.ToObject(SceneScript.Renderer, engine);
    if (!Microsoft.JScript.Convert.ToBoolean(entryRunning.GetNonMissingValue()))
      return;
    // A bare TapFunction, not wrapped in a CompositeFunction as in AddHus1; it is built once per
    // call and evaluated with the unscaled time.
    TapFunction tapFunction = new TapFunction(0.0f, 1f, 1f);
    while (true)
    {
      // Same exit rule as in AddHus1: stop once the timeline reaches startbpm + duration, or when
      // the renderer is no longer running.
      endCheckTime.obj = Microsoft.JScript.Convert.ToObject(SceneScript.Timeline, engine);
      if (!(lessThan.EvaluateRelational(endCheckTime.Call(new object[0], false, false, engine), plus.EvaluatePlus(duration, startbpm)) < 0.0))
        break;
      frameRunning.obj = Microsoft.JScript.Convert.ToObject(SceneScript.Renderer, engine);
      if (!Microsoft.JScript.Convert.ToBoolean(frameRunning.GetNonMissingValue()))
        break;
      frameTime.obj = Microsoft.JScript.Convert.ToObject(SceneScript.Timeline, engine);
      // time is the scene-relative time. It is passed to the glow scene, the main scene and
      // ActivateCamera, so all three animate from the same value.
      object time = minus.EvaluateNumericBinary(frameTime.Call(new object[0], false, false, engine), startbpm);
      // Glow pass: the glow scene is cleared, advanced with time and rendered into AddTun1_rt1
      // before the blur reads it.
      beginGlowPass.obj = Microsoft.JScript.Convert.ToObject(SceneScript.Renderer, engine);
      beginGlowPass.Call(new object[1]
      {
        SceneScript.AddTun1_rt1
      }, false, false, engine);
      clearGlowPass.obj = Microsoft.JScript.Convert.ToObject(SceneScript.Renderer, engine);
      // This clear is passed three numbers rather than a Color object, unlike the clears in
      // AddHus1.
      clearGlowPass.Call(new object[3]
      {
        0,
        0,
        0
      }, false, false, engine);
      glowSceneUpdate.obj = Microsoft.JScript.Convert.ToObject(SceneScript.AddTun1_sceneglow, engine);
      glowSceneUpdate.Call(new object[1]
      {
        time
      }, false, false, engine);
      glowSceneRender.obj = Microsoft.JScript.Convert.ToObject(SceneScript.AddTun1_sceneglow, engine);
      glowSceneRender.Call(new object[0], false, false, engine);
      endGlowPass.obj = Microsoft.JScript.Convert.ToObject(SceneScript.Renderer, engine);
      endGlowPass.Call(new object[0], false, false, engine);
      // BlurX and BlurY take the same seven-argument layout. BlurY swaps the first two targets and
      // the two glow objects, so the horizontal step goes from rt1 to rt2 and the vertical step
      // brings the result back into rt1. This swap must be kept if either call is edited.
      blurX.obj = Microsoft.JScript.Convert.ToObject(SceneScript.Renderer, engine);
      blurX.Call(new object[7]
      {
        SceneScript.AddTun1_rt1,
        SceneScript.AddTun1_rt2,
        SceneScript.AddTun1_glow,
        SceneScript.AddTun1_glow2,
        3,
        0.005,
        1.11
      }, false, false, engine);
      // The trailing 3, 0.005 and 1.11 match BlurX's, so both blur directions use the same
      // settings.
      blurY.obj = Microsoft.JScript.Convert.ToObject(SceneScript.Renderer, engine);
      blurY.Call(new object[7]
      {
        SceneScript.AddTun1_rt2,
        SceneScript.AddTun1_rt1,
        SceneScript.AddTun1_glow2,
        SceneScript.AddTun1_glow,
        3,
        0.005,
        1.11
      }, false, false, engine);
      // The visible frame starts only after both blur passes have finished with the offscreen
      // targets.
      beginFrame.obj = Microsoft.JScript.Convert.ToObject(SceneScript.Renderer, engine);
      beginFrame.Call(new object[0], false, false, engine);
      clearFrame.obj = Microsoft.JScript.Convert.ToObject(SceneScript.Renderer, engine);
      clearFrame.Call(new object[3]
      {
        0,
        0,
        0
      }, false, false, engine);
      // The main scene is updated with time before it renders. ActivateCamera is called after
      // Render, with the same time.
      sceneUpdate.obj = Microsoft.JScript.Convert.ToObject(SceneScript.AddTun1_scene, engine);
      sceneUpdate.Call(new object[1]
      {
        time
      }, false, false, engine);
      sceneRender.obj = Microsoft.JScript.Convert.ToObject(SceneScript.AddTun1_scene, engine);
      sceneRender.Call(new object[0], false, false, engine);
      activateCamera.obj = Microsoft.JScript.Convert.ToObject(SceneScript.AddTun1_scene, engine);
      activateCamera.Call(new object[1]
      {
        time
      }, false, false, engine);
      // The glow overlay's position and intensity are reset to the same constants every frame, and
      // its shape is refreshed before it is drawn.
      glowXPos.obj = Microsoft.JScript.Convert.ToObject(SceneScript.AddTun1_glow, engine);
      glowXPos.SetValue(0.484375);
      glowYPos.obj = Microsoft.JScript.Convert.ToObject(SceneScript.AddTun1_glow, engine);
      glowYPos.SetValue(0.484375);
      glowIntensity.obj = Microsoft.JScript.Convert.ToObject(SceneScript.AddTun1_glow, engine);
      glowIntensity.SetValue(1);
      glowUpdateShape.obj = Microsoft.JScript.Convert.ToObject(SceneScript.AddTun1_glow, engine);
      glowUpdateShape.Call(new object[0], false, false, engine);
      glowRender.obj = Microsoft.JScript.Convert.ToObject(SceneScript.AddTun1_glow, engine);
      glowRender.Call(new object[0], false, false, engine);
      // Unlike AddHus1, a fade is applied only when the tap value is greater than zero; zero,
      // negative and NaN results skip FadeUp.
      if (tapFunction.EvalF((float) Microsoft.JScript.Convert.ToNumber(time)) > 0.0)
      {
        fadeUp.obj = Microsoft.JScript.Convert.ToObject(SceneScript.Renderer, engine);
        fadeUp.Call(new object[1]
        {
          tapFunction.EvalF((float) Microsoft.JScript.Convert.ToNumber(time))
        }, false, false, engine);
      }
      // End closes the visible frame and Present shows it, once per iteration, whether or not a
      // fade was applied.
      endFrame.obj = Microsoft.JScript.Convert.ToObject(SceneScript.Renderer, engine);
      endFrame.Call(new object[0], false, false, engine);
      present.obj = Microsoft.JScript.Convert.ToObject(SceneScript.Renderer, engine);
      present.Call(new object[0], false, false, engine);
    }
  }
}
