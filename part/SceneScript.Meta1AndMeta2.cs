/*
 * Two timed scene routines that run a render loop each frame until the timeline, read in beats,
 * reaches startbpm plus duration or the renderer stops running. Every property read, write and
 * method call on script objects goes through the late-bound helpers, so operands and arithmetic
 * follow JScript rules. Each routine puts its particle system on the renderer's update list at 60
 * updates per second and draws into a render target. That target is blurred into glow buffers, and
 * the scene is drawn again with the glow on top before presenting. After the loop the particle
 * system is disabled and taken off the list.
 */
using System;
using Microsoft.JScript;
using Microsoft.JScript.Vsa;
public partial class SceneScript : Microsoft.JScript.GlobalScope {
    /// <summary>
    /// Converts the target with Convert.ToObject so a primitive gets its JScript object form, then
    /// reads the named property through a fresh LateBinding.
    /// </summary>
    private static object GetMember(object target, string name, VsaEngine engine) {
        LateBinding binding = new LateBinding(name);
        binding.obj = Microsoft.JScript.Convert.ToObject(target, engine);
        return binding.GetNonMissingValue();
    }
    private static void SetMember(object target, string name, object value, VsaEngine engine) {
        LateBinding binding = new LateBinding(name);
        binding.obj = Microsoft.JScript.Convert.ToObject(target, engine);
        binding.SetValue(value);
    }
    /// <summary>
    /// The two false flags make the binding an ordinary method call, not a constructor call or
    /// bracket access.
    /// </summary>
    private static object CallMember(object target, string name, VsaEngine engine, params object[] args) {
        LateBinding binding = new LateBinding(name);
        binding.obj = Microsoft.JScript.Convert.ToObject(target, engine);
        return binding.Call(args, false, false, engine);
    }
    /// <summary>
    /// Reads Renderer.Running and turns it into a bool with JScript conversion rules, so a
    /// non-boolean value still counts as a condition.
    /// </summary>
    private static bool IsRunning(VsaEngine engine) {
        return Microsoft.JScript.Convert.ToBoolean(GetMember(Renderer, "Running", engine), true);
    }
    /// <summary>
    /// EvaluateRelational returns a negative number when left sorts before right, so IsLess(3.5, 4)
    /// is true.
    /// </summary>
    private static bool IsLess(object left, object right) {
        return new Relational((int)JSToken.LessThan).EvaluateRelational(left, right) < 0;
    }
    /// <summary>
    /// Uses JScript + semantics, so a string operand concatenates instead of adding numerically.
    /// </summary>
    private static object Add(object left, object right) {
        return new Plus().EvaluatePlus(left, right);
    }
    /// <summary>
    /// The numeric helpers coerce both operands to numbers before applying the operator.
    /// </summary>
    private static object Subtract(object left, object right) {
        return new NumericBinary((int)JSToken.Minus).EvaluateNumericBinary(left, right);
    }
    private static object Multiply(object left, object right) {
        return new NumericBinary((int)JSToken.Multiply).EvaluateNumericBinary(left, right);
    }
    private static object Divide(object left, object right) {
        return new NumericBinary((int)JSToken.Divide).EvaluateNumericBinary(left, right);
    }
    [JSFunction(JSFunctionAttributeEnum.HasThisObject | JSFunctionAttributeEnum.HasEngine)]
    public static void Meta1(object @this, VsaEngine engine, object startbpm, object duration) {
        // Returns before anything is registered, so this early exit needs no cleanup.
        if (!IsRunning(engine)) {
            return;
        }
        SetMember(Meta1_ps, "Sync", Timeline, engine);
        CallMember(GetMember(Renderer, "UpdateList", engine), "Add", engine, Meta1_ps);
        // The rate is raised only for the length of the scene; the end of Meta1 sets it back to
        // 30.
        SetMember(Renderer, "UpdateRate", 60, engine);
        SetMember(Meta1_ps, "Enable", true, engine);
        // 0.0666… is 1/15.
        SetMember(Meta1_ps, "UpdateStep", 0.06666666666666667, engine);
        CallMember(Timeline, "GetTimeInSeconds", engine);
        // The timeline is read again on every pass. For example, with startbpm 32 and duration 16
        // the loop runs while time is below 48 beats.
        while (IsLess(CallMember(Timeline, "GetTimeInBpms", engine), Add(duration, startbpm)) && IsRunning(engine)) {
            // Beat is local to the scene: a time of 33.5 with startbpm 32 gives 1.5.
            object beat = Subtract(CallMember(Timeline, "GetTimeInBpms", engine), startbpm);
            CallMember(Renderer, "Begin", engine, Meta1_rt1);
            CallMember(Meta1_scene, "Update", engine, beat);
            CallMember(Meta1_scene, "Render", engine);
            CallMember(Meta1_scene, "ActivateCamera", engine, beat);
            CallMember(Meta1_meta, "RenderSprites", engine, Meta1_cluster);
            CallMember(Meta1_meta, "Update", engine, 0.1);
            CallMember(Meta1_meta, "Render", engine, beat);
            CallMember(Renderer, "End", engine);
            // BlurX reads rt1 and writes rt2, and BlurY reads rt2 back into rt1 with the glow
            // buffers swapped. BlurY consumes BlurX's output, so the two calls cannot be
            // reordered.
            CallMember(Renderer, "BlurX", engine, Meta1_rt1, Meta1_rt2, Meta1_glow, Meta1_glow2, 3, 0.006, 1.21);
            CallMember(Renderer, "BlurY", engine, Meta1_rt2, Meta1_rt1, Meta1_glow2, Meta1_glow, 3, 0.006, 1.21);
            // The second pass goes to the default target and redraws scene and meta before the
            // glow is overlaid.
            CallMember(Renderer, "Begin", engine);
            CallMember(Renderer, "ClearRenderTarget", engine);
            CallMember(Meta1_scene, "Render", engine);
            CallMember(Meta1_meta, "Render", engine, beat);
            SetMember(Meta1_glow, "XPos", 0.484375, engine);
            SetMember(Meta1_glow, "YPos", 0.484375, engine);
            SetMember(Meta1_glow, "Intensity", 1, engine);
            CallMember(Meta1_glow, "UpdateShape", engine);
            CallMember(Meta1_glow, "Render", engine);
            // Fade over the first beat: at beat 0.25 FadeUp gets 0.75, and the amount shrinks to 0
            // at beat 1.
            if (IsLess(beat, 1)) {
                CallMember(Renderer, "FadeUp", engine, Subtract(1, beat));
            }
            CallMember(Renderer, "End", engine);
            CallMember(Renderer, "Present", engine);
        }
        // Teardown reverses the setup steps.
        SetMember(Meta1_ps, "Enable", false, engine);
        CallMember(GetMember(Renderer, "UpdateList", engine), "Remove", engine, Meta1_ps);
        SetMember(Renderer, "UpdateRate", 30, engine);
    }
    [JSFunction(JSFunctionAttributeEnum.HasThisObject | JSFunctionAttributeEnum.HasEngine)]
    public static void Meta2(object @this, VsaEngine engine, object startbpm, object duration) {
        if (!IsRunning(engine)) {
            return;
        }
        // Builds 16 taps at beats 0, 2, 4 … 30, so the flash repeats every two beats.
        Dynamics.CompositeFunction flash = new Dynamics.CompositeFunction();
        double tap = 0;
        while (tap < 16) {
            flash.Functions.Add(new Dynamics.TapFunction((float)(tap * 2), 0.8f, 1f));
            tap = tap + 1;
        }
        // Node 0x10000001 is fetched twice; the cluster and the particle system are both built on
        // that node.
        Meta2_cluster = ParticleAnimation.Cluster.RandomHollowSphere((GraphicsEngine.Node)CallMember(Meta2_scene, "GetNode", engine, 0x10000001), 40, 0.1f);
        // The cluster and the particle system are rebuilt on every call, replacing whatever the
        // Meta2 fields held before.
        Meta2_ps = new ParticleAnimation.ParticleSystem((GraphicsEngine.Node)CallMember(Meta2_scene, "GetNode", engine, 0x10000001), (ParticleAnimation.Cluster)Meta2_cluster, new ParticleAnimation.EulerIntegrator(), (ParticleAnimation.Visualizer)Meta2_vis, 0, false);
        CallMember(Meta2_ps, "AddAffector", engine, Meta2_attract);
        SetMember(Meta2_ps, "Sync", Timeline, engine);
        CallMember(GetMember(Renderer, "UpdateList", engine), "Add", engine, Meta2_ps);
        SetMember(Renderer, "UpdateRate", 60, engine);
        // 0.02777… is 1/36.
        SetMember(Meta2_ps, "UpdateStep", 0.027777777777777776, engine);
        SetMember(Meta2_ps, "Enable", true, engine);
        CallMember(Meta2_meta, "ClearGrid", engine);
        // sceneStart is taken when the loop begins, so phase counts from the real start rather
        // than from startbpm.
        object sceneStart = CallMember(Timeline, "GetTimeInBpms", engine);
        while (IsLess(CallMember(Timeline, "GetTimeInBpms", engine), Add(duration, startbpm)) && IsRunning(engine)) {
            object beat = Subtract(CallMember(Timeline, "GetTimeInBpms", engine), startbpm);
            object phase = Divide(Subtract(CallMember(Timeline, "GetTimeInBpms", engine), sceneStart), 4.0);
            // Strength = -0.2 × (0.4 − phase). At phase 0 it is −0.08, and it reaches 0 at phase
            // 0.4, which is 1.6 beats in; after that it turns positive.
            SetMember(Meta2_attract, "Strength", Multiply(-0.2, Subtract(0.4, phase)), engine);
            CallMember(Renderer, "Begin", engine, Meta2_rt1);
            CallMember(Renderer, "ClearRenderTarget", engine);
            // The camera and scene advance at 0.3 of the beat rate.
            CallMember(Meta2_scene, "ActivateCamera", engine, Multiply(beat, 0.3));
            CallMember(Meta2_meta, "RenderSprites", engine, Meta2_cluster);
            CallMember(Meta2_meta, "Update", engine, 0.1);
            CallMember(Meta2_meta, "Render", engine, beat);
            CallMember(Renderer, "End", engine);
            CallMember(Renderer, "BlurX", engine, Meta2_rt1, Meta2_rt2, Meta2_glow, Meta2_glow2, 3, 0.0099, 1.11);
            CallMember(Renderer, "BlurY", engine, Meta2_rt2, Meta2_rt1, Meta2_glow2, Meta2_glow, 3, 0.0099, 1.11);
            CallMember(Renderer, "Begin", engine);
            CallMember(Renderer, "ClearRenderTarget", engine);
            CallMember(Meta2_scene, "Update", engine, Multiply(beat, 0.3));
            CallMember(Meta2_scene, "Render", engine);
            CallMember(Meta2_scene, "ActivateCamera", engine, Multiply(beat, 0.3));
            CallMember(Meta2_meta, "RenderSprites", engine, Meta2_cluster);
            CallMember(Meta2_meta, "Render", engine, beat);
            SetMember(Meta2_glow, "XPos", 0.484375, engine);
            SetMember(Meta2_glow, "YPos", 0.484375, engine);
            SetMember(Meta2_glow, "Intensity", 1, engine);
            CallMember(Meta2_glow, "UpdateShape", engine);
            CallMember(Meta2_glow, "Render", engine);
            // FadeUp runs only while the composite flash is positive at the current beat.
            if (flash.EvalF((float)Microsoft.JScript.Convert.ToNumber(beat)) > 0) {
                CallMember(Renderer, "FadeUp", engine, flash.EvalF((float)Microsoft.JScript.Convert.ToNumber(beat)));
            }
            CallMember(Renderer, "End", engine);
            CallMember(Renderer, "Present", engine);
        }
        // Unlike Meta1, UpdateRate is not set back here, so it stays at 60 after Meta2 returns.
        SetMember(Meta2_ps, "Enable", false, engine);
        CallMember(GetMember(Renderer, "UpdateList", engine), "Remove", engine, Meta2_ps);
    }
}
