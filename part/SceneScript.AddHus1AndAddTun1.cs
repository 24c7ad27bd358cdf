using Dynamics;
using Microsoft.JScript;
using Microsoft.JScript.Vsa;
using System.Drawing;

public partial class SceneScript : GlobalScope
{
  [JSFunction(JSFunctionAttributeEnum.HasThisObject | JSFunctionAttributeEnum.HasEngine)]
  public static void AddHus1(object @this, VsaEngine u, object startbpm, object duration)
  {
    // Each binding and operator is built once here and reused on every frame. Inside the loop only
    // the target object of a binding is swapped, which keeps per-frame allocation down.
    LateBinding lateBinding1 = new LateBinding("Running");
    LateBinding lateBinding2 = new LateBinding("GetTimeInBpms");
    Microsoft.JScript.Plus plus1 = new Microsoft.JScript.Plus();
    Microsoft.JScript.Relational relational1 = new Microsoft.JScript.Relational(58);
    LateBinding lateBinding3 = new LateBinding("Running");
    LateBinding lateBinding4 = new LateBinding("GetTimeInBpms");
    NumericBinary numericBinary1 = new NumericBinary(47);
    LateBinding lateBinding5 = new LateBinding("xPos");
    LateBinding lateBinding6 = new LateBinding("yPos");
    LateBinding lateBinding7 = new LateBinding("xPos");
    LateBinding lateBinding8 = new LateBinding("yPos");
    LateBinding lateBinding9 = new LateBinding("Strength");
    NumericBinary numericBinary2 = new NumericBinary(64);
    LateBinding lateBinding10 = new LateBinding("Strength");
    NumericBinary numericBinary3 = new NumericBinary(64);
    LateBinding lateBinding11 = new LateBinding("Radius");
    LateBinding lateBinding12 = new LateBinding("Radius");
    NumericBinary numericBinary4 = new NumericBinary(65);
    LateBinding lateBinding13 = new LateBinding("xPos");
    LateBinding lateBinding14 = new LateBinding("yPos");
    LateBinding lateBinding15 = new LateBinding("Zoom");
    LateBinding lateBinding16 = new LateBinding("Update");
    LateBinding lateBinding17 = new LateBinding("Begin");
    LateBinding lateBinding18 = new LateBinding("ClearRenderTarget");
    LateBinding lateBinding19 = new LateBinding("Update");
    LateBinding lateBinding20 = new LateBinding("Render");
    LateBinding lateBinding21 = new LateBinding("End");
    LateBinding lateBinding22 = new LateBinding("Begin");
    LateBinding lateBinding23 = new LateBinding("ClearRenderTarget");
    LateBinding lateBinding24 = new LateBinding("UpdateShape");
    LateBinding lateBinding25 = new LateBinding("UpdateShape");
    LateBinding lateBinding26 = new LateBinding("Render");
    LateBinding lateBinding27 = new LateBinding("End");
    LateBinding lateBinding28 = new LateBinding("Begin");
    LateBinding lateBinding29 = new LateBinding("ClearRenderTarget");
    LateBinding lateBinding30 = new LateBinding("Height");
    LateBinding lateBinding31 = new LateBinding("Width");
    LateBinding lateBinding32 = new LateBinding("Angle");
    LateBinding lateBinding33 = new LateBinding("UpdateShape");
    LateBinding lateBinding34 = new LateBinding("Render");
    LateBinding lateBinding35 = new LateBinding("Height");
    LateBinding lateBinding36 = new LateBinding("Width");
    LateBinding lateBinding37 = new LateBinding("Angle");
    LateBinding lateBinding38 = new LateBinding("UpdateShape");
    LateBinding lateBinding39 = new LateBinding("Render");
    NumericBinary numericBinary5 = new NumericBinary(64);
    NumericBinary numericBinary6 = new NumericBinary(64);
    Microsoft.JScript.Relational relational2 = new Microsoft.JScript.Relational(58);
    LateBinding lateBinding40 = new LateBinding("UpdateShape");
    LateBinding lateBinding41 = new LateBinding("Render");
    LateBinding lateBinding42 = new LateBinding("UpdateShape");
    LateBinding lateBinding43 = new LateBinding("Render");
    LateBinding lateBinding44 = new LateBinding("FadeUp");
    LateBinding lateBinding45 = new LateBinding("End");
    LateBinding lateBinding46 = new LateBinding("Present");
    // If the renderer is already stopped, the method returns before any curve objects are built
    // and nothing is drawn.
    lateBinding1.obj = Microsoft.JScript.Convert.ToObject(SceneScript.Renderer, u);
    if (!Microsoft.JScript.Convert.ToBoolean(lateBinding1.GetNonMissingValue()))
      return;
    // Drives the FadeUp call near the end of the frame. Its output is only used when it is
    // nonzero.
    CompositeFunction compositeFunction1 = new CompositeFunction();
    compositeFunction1.Functions.Add((object) new TapFunction(5.25f, 0.6f, 0.8f));
    // Scales both twirl strengths. It is evaluated at the same scene-relative time as the rest of
    // the frame.
    CompositeFunction compositeFunction2 = new CompositeFunction();
    compositeFunction2.Functions.Add((object) new LinearInterpolator(16f, 32f, 0f, 5f));
    while (true)
    {
      // The end check uses absolute timeline beats against duration + startbpm. It is made before
      // drawing, so no frame starts once the span has passed.
      lateBinding2.obj = Microsoft.JScript.Convert.ToObject(SceneScript.Timeline, u);
      if (!(relational1.EvaluateRelational((object) lateBinding2.Call(new object[0], false, false, u), plus1.EvaluatePlus(duration, startbpm)) < 0.0))
        break;
      // The renderer is checked again on every frame so that stopping playback ends the loop
      // before any further Begin/End pair is issued.
      lateBinding3.obj = Microsoft.JScript.Convert.ToObject(SceneScript.Renderer, u);
      if (!Microsoft.JScript.Convert.ToBoolean(lateBinding3.GetNonMissingValue()))
        break;
      // obj1 is the scene-relative time, derived from the current timeline beat and startbpm. All
      // per-frame animation below is keyed to it and not to absolute beats.
      NumericBinary numericBinary7 = numericBinary1;
      lateBinding4.obj = Microsoft.JScript.Convert.ToObject(SceneScript.Timeline, u);
      object obj1 = numericBinary7.EvaluateNumericBinary(lateBinding4.Call(new object[0], false, false, u), startbpm);
      // Every binding target is re-read from its static field on each use. If a field is replaced,
      // the new object is picked up on the next access.
      lateBinding5.obj = Microsoft.JScript.Convert.ToObject(SceneScript.AddHus1_twirl1, u);
      lateBinding5.SetValue((object) 0.5);
      lateBinding6.obj = Microsoft.JScript.Convert.ToObject(SceneScript.AddHus1_twirl1, u);
      lateBinding6.SetValue((object) 0.5);
      lateBinding7.obj = Microsoft.JScript.Convert.ToObject(SceneScript.AddHus1_twirl2, u);
      lateBinding7.SetValue((object) 0.2);
      lateBinding8.obj = Microsoft.JScript.Convert.ToObject(SceneScript.AddHus1_twirl2, u);
      lateBinding8.SetValue((object) 0.4);
      lateBinding9.obj = Microsoft.JScript.Convert.ToObject(SceneScript.AddHus1_twirl1, u);
      // The two twirls get cosine strengths with opposite signs (2.0 and -2.0) and different time
      // factors (0.4 and 0.2), so they swirl against each other rather than in step.
      lateBinding9.SetValue((object) (2.0 * MathObject.cos(Microsoft.JScript.Convert.ToNumber(numericBinary2.EvaluateNumericBinary(obj1, (object) 0.4))) * compositeFunction2.EvalF((float) Microsoft.JScript.Convert.ToNumber(obj1))));
      lateBinding10.obj = Microsoft.JScript.Convert.ToObject(SceneScript.AddHus1_twirl2, u);
      lateBinding10.SetValue((object) (-2.0 * MathObject.cos(Microsoft.JScript.Convert.ToNumber(numericBinary3.EvaluateNumericBinary(obj1, (object) 0.2))) * compositeFunction2.EvalF((float) Microsoft.JScript.Convert.ToNumber(obj1))));
      lateBinding11.obj = Microsoft.JScript.Convert.ToObject(SceneScript.AddHus1_twirl1, u);
      lateBinding11.SetValue((object) 0.7);
      lateBinding12.obj = Microsoft.JScript.Convert.ToObject(SceneScript.AddHus1_twirl2, u);
      lateBinding12.SetValue((object) 0.7);
      object obj2 = obj1;
      // obj3 is a second time value derived from obj1 with the constant 3. It feeds the scene
      // update, the credit switch and the fade.
      object obj3 = numericBinary4.EvaluateNumericBinary(obj2, (object) 3.0);
      lateBinding13.obj = Microsoft.JScript.Convert.ToObject(SceneScript.AddHus1_grid, u);
      lateBinding13.SetValue((object) 0.5);
      lateBinding14.obj = Microsoft.JScript.Convert.ToObject(SceneScript.AddHus1_grid, u);
      lateBinding14.SetValue((object) 0.5);
      lateBinding15.obj = Microsoft.JScript.Convert.ToObject(SceneScript.AddHus1_grid, u);
      lateBinding15.SetValue((object) 1);
      // The grid is updated here, before the scene pass, and is shape-updated and rendered later
      // into AddHus1_rt2.
      lateBinding16.obj = Microsoft.JScript.Convert.ToObject(SceneScript.AddHus1_grid, u);
      lateBinding16.Call(new object[0], false, false, u);
      // First pass: the scene is drawn into AddHus1_rt1 on a black clear. End must close this
      // target before the next Begin opens AddHus1_rt2.
      lateBinding17.obj = Microsoft.JScript.Convert.ToObject(SceneScript.Renderer, u);
      lateBinding17.Call(new object[1]
      {
        SceneScript.AddHus1_rt1
      }, false, false, u);
      lateBinding18.obj = Microsoft.JScript.Convert.ToObject(SceneScript.Renderer, u);
      lateBinding18.Call(new object[1]
      {
        (object) Color.FromArgb(0, 0, 0)
      }, false, false, u);
      lateBinding19.obj = Microsoft.JScript.Convert.ToObject(SceneScript.AddHus1_scene, u);
      lateBinding19.Call(new object[1]
      {
        obj3
      }, false, false, u);
      lateBinding20.obj = Microsoft.JScript.Convert.ToObject(SceneScript.AddHus1_scene, u);
      lateBinding20.Call(new object[0], false, false, u);
      lateBinding21.obj = Microsoft.JScript.Convert.ToObject(SceneScript.Renderer, u);
      lateBinding21.Call(new object[0], false, false, u);
      // Second pass: the sprite built from the scene is updated, then the grid is drawn into
      // AddHus1_rt2 on a black clear.
      lateBinding22.obj = Microsoft.JScript.Convert.ToObject(SceneScript.Renderer, u);
      lateBinding22.Call(new object[1]
      {
        SceneScript.AddHus1_rt2
      }, false, false, u);
      lateBinding23.obj = Microsoft.JScript.Convert.ToObject(SceneScript.Renderer, u);
      lateBinding23.Call(new object[1]
      {
        (object) Color.FromArgb(0, 0, 0)
      }, false, false, u);
      lateBinding24.obj = Microsoft.JScript.Convert.ToObject(SceneScript.AddHus1_scensprite, u);
      lateBinding24.Call(new object[0], false, false, u);
      lateBinding25.obj = Microsoft.JScript.Convert.ToObject(SceneScript.AddHus1_grid, u);
      lateBinding25.Call(new object[0], false, false, u);
      lateBinding26.obj = Microsoft.JScript.Convert.ToObject(SceneScript.AddHus1_grid, u);
      lateBinding26.Call(new object[0], false, false, u);
      lateBinding27.obj = Microsoft.JScript.Convert.ToObject(SceneScript.Renderer, u);
      lateBinding27.Call(new object[0], false, false, u);
      // Begin with no argument opens the final frame, unlike the two passes above which name a
      // render target. The clear colour here is a dark red rather than black.
      lateBinding28.obj = Microsoft.JScript.Convert.ToObject(SceneScript.Renderer, u);
      lateBinding28.Call(new object[0], false, false, u);
      lateBinding29.obj = Microsoft.JScript.Convert.ToObject(SceneScript.Renderer, u);
      lateBinding29.Call(new object[1]
      {
        (object) Color.FromArgb(24, 0, 0)
      }, false, false, u);
      // The composite sprite is drawn twice with the same Height and Angle. The second draw
      // differs only by a negative Width. Each draw needs its own UpdateShape call after the
      // property change, otherwise it renders the old shape.
      lateBinding30.obj = Microsoft.JScript.Convert.ToObject(SceneScript.AddHus1_scensprite2, u);
      lateBinding30.SetValue((object) 1);
      lateBinding31.obj = Microsoft.JScript.Convert.ToObject(SceneScript.AddHus1_scensprite2, u);
      lateBinding31.SetValue((object) 1);
      lateBinding32.obj = Microsoft.JScript.Convert.ToObject(SceneScript.AddHus1_scensprite2, u);
      lateBinding32.SetValue((object) 0);
      lateBinding33.obj = Microsoft.JScript.Convert.ToObject(SceneScript.AddHus1_scensprite2, u);
      lateBinding33.Call(new object[0], false, false, u);
      lateBinding34.obj = Microsoft.JScript.Convert.ToObject(SceneScript.AddHus1_scensprite2, u);
      lateBinding34.Call(new object[0], false, false, u);
      lateBinding35.obj = Microsoft.JScript.Convert.ToObject(SceneScript.AddHus1_scensprite2, u);
      lateBinding35.SetValue((object) 1);
      lateBinding36.obj = Microsoft.JScript.Convert.ToObject(SceneScript.AddHus1_scensprite2, u);
      lateBinding36.SetValue((object) -1);
      lateBinding37.obj = Microsoft.JScript.Convert.ToObject(SceneScript.AddHus1_scensprite2, u);
      lateBinding37.SetValue((object) 0);
      lateBinding38.obj = Microsoft.JScript.Convert.ToObject(SceneScript.AddHus1_scensprite2, u);
      lateBinding38.Call(new object[0], false, false, u);
      lateBinding39.obj = Microsoft.JScript.Convert.ToObject(SceneScript.AddHus1_scensprite2, u);
      lateBinding39.Call(new object[0], false, false, u);
      // Picks the credit overlay by comparing a value derived from obj3 and 3 against one derived
      // from 0.5 and duration. Because obj3 follows time, the overlay shown can change partway
      // through the scene.
      if (relational2.EvaluateRelational(numericBinary5.EvaluateNumericBinary(obj3, (object) 3), numericBinary6.EvaluateNumericBinary((object) 0.5, duration)) < 0.0)
      {
        lateBinding40.obj = Microsoft.JScript.Convert.ToObject(SceneScript.AddHus1_creds1, u);
        lateBinding40.Call(new object[0], false, false, u);
        lateBinding41.obj = Microsoft.JScript.Convert.ToObject(SceneScript.AddHus1_creds1, u);
        lateBinding41.Call(new object[0], false, false, u);
      }
      else
      {
        lateBinding42.obj = Microsoft.JScript.Convert.ToObject(SceneScript.AddHus1_creds2, u);
        lateBinding42.Call(new object[0], false, false, u);
        lateBinding43.obj = Microsoft.JScript.Convert.ToObject(SceneScript.AddHus1_creds2, u);
        lateBinding43.Call(new object[0], false, false, u);
      }
      // EvalF is called twice with the same input: once for the test and once for the argument.
      // Any nonzero result, including a negative one, passes the test.
      if (Microsoft.JScript.Convert.ToBoolean((double) compositeFunction1.EvalF((float) Microsoft.JScript.Convert.ToNumber(obj3))))
      {
        lateBinding44.obj = Microsoft.JScript.Convert.ToObject(SceneScript.Renderer, u);
        lateBinding44.Call(new object[1]
        {
          (object) compositeFunction1.EvalF((float) Microsoft.JScript.Convert.ToNumber(obj3))
        }, false, false, u);
      }
      // End closes the final frame and Present shows it. Both run on every frame, whichever
      // overlay or fade branch was taken.
      lateBinding45.obj = Microsoft.JScript.Convert.ToObject(SceneScript.Renderer, u);
      lateBinding45.Call(new object[0], false, false, u);
      lateBinding46.obj = Microsoft.JScript.Convert.ToObject(SceneScript.Renderer, u);
      lateBinding46.Call(new object[0], false, false, u);
    }
  }

  [JSFunction(JSFunctionAttributeEnum.HasThisObject | JSFunctionAttributeEnum.HasEngine)]
  public static void AddTun1(object @this, VsaEngine u, object startbpm, object duration)
  {
    LateBinding lateBinding1 = new LateBinding("Running");
    LateBinding lateBinding2 = new LateBinding("GetTimeInBpms");
    Microsoft.JScript.Plus plus1 = new Microsoft.JScript.Plus();
    Microsoft.JScript.Relational relational1 = new Microsoft.JScript.Relational(58);
    LateBinding lateBinding3 = new LateBinding("Running");
    LateBinding lateBinding4 = new LateBinding("GetTimeInBpms");
    NumericBinary numericBinary1 = new NumericBinary(47);
    LateBinding lateBinding5 = new LateBinding("Begin");
    LateBinding lateBinding6 = new LateBinding("ClearRenderTarget");
    LateBinding lateBinding7 = new LateBinding("Update");
    LateBinding lateBinding8 = new LateBinding("Render");
    LateBinding lateBinding9 = new LateBinding("End");
    LateBinding lateBinding10 = new LateBinding("BlurX");
    LateBinding lateBinding11 = new LateBinding("BlurY");
    LateBinding lateBinding12 = new LateBinding("Begin");
    LateBinding lateBinding13 = new LateBinding("ClearRenderTarget");
    LateBinding lateBinding14 = new LateBinding("Update");
    LateBinding lateBinding15 = new LateBinding("Render");
    LateBinding lateBinding16 = new LateBinding("ActivateCamera");
    LateBinding lateBinding17 = new LateBinding("XPos");
    LateBinding lateBinding18 = new LateBinding("YPos");
    LateBinding lateBinding19 = new LateBinding("Intensity");
    LateBinding lateBinding20 = new LateBinding("UpdateShape");
    LateBinding lateBinding21 = new LateBinding("Render");
    LateBinding lateBinding22 = new LateBinding("FadeUp");
    LateBinding lateBinding23 = new LateBinding("End");
    LateBinding lateBinding24 = new LateBinding("Present");
    // If the renderer is not running, the method returns before the tap curve is created.
    lateBinding1.obj = Microsoft.JScript.Convert.ToObject(SceneScript.Renderer, u);
    if (!Microsoft.JScript.Convert.ToBoolean(lateBinding1.GetNonMissingValue()))
      return;
    // Only a result above zero from this curve triggers FadeUp. A negative result is skipped here,
    // unlike the nonzero test in AddHus1.
    TapFunction tapFunction = new TapFunction(0.0f, 1f, 1f);
    while (true)
    {
      lateBinding2.obj = Microsoft.JScript.Convert.ToObject(SceneScript.Timeline, u);
      if (!(relational1.EvaluateRelational((object) lateBinding2.Call(new object[0], false, false, u), plus1.EvaluatePlus(duration, startbpm)) < 0.0))
        break;
      lateBinding3.obj = Microsoft.JScript.Convert.ToObject(SceneScript.Renderer, u);
      if (!Microsoft.JScript.Convert.ToBoolean(lateBinding3.GetNonMissingValue()))
        break;
      NumericBinary numericBinary2 = numericBinary1;
      lateBinding4.obj = Microsoft.JScript.Convert.ToObject(SceneScript.Timeline, u);
      // obj is the scene-relative time. It is passed to the glow scene, the main scene and
      // ActivateCamera, so all three animate from the same value.
      object obj = numericBinary2.EvaluateNumericBinary(lateBinding4.Call(new object[0], false, false, u), startbpm);
      lateBinding5.obj = Microsoft.JScript.Convert.ToObject(SceneScript.Renderer, u);
      // The glow scene is drawn alone into AddTun1_rt1 so that it can be blurred before the main
      // scene is composed. ClearRenderTarget is given three numbers here rather than a Color.
      lateBinding5.Call(new object[1]
      {
        SceneScript.AddTun1_rt1
      }, false, false, u);
      lateBinding6.obj = Microsoft.JScript.Convert.ToObject(SceneScript.Renderer, u);
      lateBinding6.Call(new object[3]
      {
        (object) 0,
        (object) 0,
        (object) 0
      }, false, false, u);
      lateBinding7.obj = Microsoft.JScript.Convert.ToObject(SceneScript.AddTun1_sceneglow, u);
      lateBinding7.Call(new object[1]
      {
        obj
      }, false, false, u);
      lateBinding8.obj = Microsoft.JScript.Convert.ToObject(SceneScript.AddTun1_sceneglow, u);
      lateBinding8.Call(new object[0], false, false, u);
      lateBinding9.obj = Microsoft.JScript.Convert.ToObject(SceneScript.Renderer, u);
      lateBinding9.Call(new object[0], false, false, u);
      // BlurX reads AddTun1_rt1 and AddTun1_glow and writes AddTun1_rt2 and AddTun1_glow2. BlurY
      // reverses both pairs, so after the two passes the result is back in AddTun1_rt1 and
      // AddTun1_glow. Swapping the order of either call leaves the result in the other pair.
      lateBinding10.obj = Microsoft.JScript.Convert.ToObject(SceneScript.Renderer, u);
      lateBinding10.Call(new object[7]
      {
        SceneScript.AddTun1_rt1,
        SceneScript.AddTun1_rt2,
        SceneScript.AddTun1_glow,
        SceneScript.AddTun1_glow2,
        (object) 3,
        (object) 0.005,
        (object) 1.11
      }, false, false, u);
      // This pass uses the same three trailing values (3, 0.005, 1.11) as the BlurX call.
      lateBinding11.obj = Microsoft.JScript.Convert.ToObject(SceneScript.Renderer, u);
      lateBinding11.Call(new object[7]
      {
        SceneScript.AddTun1_rt2,
        SceneScript.AddTun1_rt1,
        SceneScript.AddTun1_glow2,
        SceneScript.AddTun1_glow,
        (object) 3,
        (object) 0.005,
        (object) 1.11
      }, false, false, u);
      // Begin with no argument opens the final frame after the blur targets are finished. The main
      // scene is drawn first, and the blurred glow sprite is drawn over it afterwards.
      lateBinding12.obj = Microsoft.JScript.Convert.ToObject(SceneScript.Renderer, u);
      lateBinding12.Call(new object[0], false, false, u);
      lateBinding13.obj = Microsoft.JScript.Convert.ToObject(SceneScript.Renderer, u);
      lateBinding13.Call(new object[3]
      {
        (object) 0,
        (object) 0,
        (object) 0
      }, false, false, u);
      lateBinding14.obj = Microsoft.JScript.Convert.ToObject(SceneScript.AddTun1_scene, u);
      lateBinding14.Call(new object[1]
      {
        obj
      }, false, false, u);
      lateBinding15.obj = Microsoft.JScript.Convert.ToObject(SceneScript.AddTun1_scene, u);
      lateBinding15.Call(new object[0], false, false, u);
      // The camera is activated after the scene has rendered, using the same time value that was
      // passed to Update.
      lateBinding16.obj = Microsoft.JScript.Convert.ToObject(SceneScript.AddTun1_scene, u);
      lateBinding16.Call(new object[1]
      {
        obj
      }, false, false, u);
      // The glow sprite is placed at a fixed position with full intensity on every frame.
      // UpdateShape must follow the property writes so that Render uses them.
      lateBinding17.obj = Microsoft.JScript.Convert.ToObject(SceneScript.AddTun1_glow, u);
      lateBinding17.SetValue((object) 0.484375);
      lateBinding18.obj = Microsoft.JScript.Convert.ToObject(SceneScript.AddTun1_glow, u);
      lateBinding18.SetValue((object) 0.484375);
      lateBinding19.obj = Microsoft.JScript.Convert.ToObject(SceneScript.AddTun1_glow, u);
      lateBinding19.SetValue((object) 1);
      lateBinding20.obj = Microsoft.JScript.Convert.ToObject(SceneScript.AddTun1_glow, u);
      lateBinding20.Call(new object[0], false, false, u);
      lateBinding21.obj = Microsoft.JScript.Convert.ToObject(SceneScript.AddTun1_glow, u);
      lateBinding21.Call(new object[0], false, false, u);
      // EvalF is evaluated twice with the same input, once for the test and once as the FadeUp
      // amount.
      if ((double) tapFunction.EvalF((float) Microsoft.JScript.Convert.ToNumber(obj)) > 0.0)
      {
        lateBinding22.obj = Microsoft.JScript.Convert.ToObject(SceneScript.Renderer, u);
        lateBinding22.Call(new object[1]
        {
          (object) tapFunction.EvalF((float) Microsoft.JScript.Convert.ToNumber(obj))
        }, false, false, u);
      }
      // End and Present close and show the frame on every iteration, whether or not FadeUp ran.
      lateBinding23.obj = Microsoft.JScript.Convert.ToObject(SceneScript.Renderer, u);
      lateBinding23.Call(new object[0], false, false, u);
      lateBinding24.obj = Microsoft.JScript.Convert.ToObject(SceneScript.Renderer, u);
      lateBinding24.Call(new object[0], false, false, u);
    }
  }
}
