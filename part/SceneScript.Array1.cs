/*
 * Runs one timed scene as a frame loop. While the timeline, in beats, is before startbpm plus
 * duration and the renderer is running, each pass advances a phase value Fvalue, clears to that
 * phase's background color, and draws Array1_scene, Array1_oa, Array1_ps3 and Array1_ps4 driven by
 * that value. Fvalue moves through five phases with fixed thresholds (75, 143, 213.8, 448, 842),
 * and each phase restarts from its own base and rate. A stages function can cut a phase short, and
 * a flashes function adds a fade on fixed beats. Engine objects are reached only through the
 * LateGet, LateSet and LateCall helpers, which bind members by name at run time.
 */
using Dynamics;
using Microsoft.JScript;
using Microsoft.JScript.Vsa;
using System.Drawing;

public partial class SceneScript : GlobalScope {

    [JSFunctionAttribute(JSFunctionAttributeEnum.HasThisObject | JSFunctionAttributeEnum.HasEngine)]
    public static void Array1(object @this, VsaEngine engine, object startbpm, object duration) {
        object bgColor = null;
        double Fvalue;
        double currentid;
        double firstbeat;
        double firsttime;
        CompositeFunction flashes;
        CompositeFunction stages;
        double beat;
        double elapsed;
        // Fvalue starts at 0, so the first pass always enters phase one and sets bgColor before
        // ClearRenderTarget uses it.
        Fvalue = 0;
        currentid = 0;
        if (Convert.ToBoolean(LateGet(Renderer, "Running", engine), true)) {
            firstbeat = 0;
            // firsttime anchors elapsed at zero for the whole call.
            firsttime = Convert.ToNumber(LateCall(Timeline, "GetTimeInSeconds", engine));
            flashes = new CompositeFunction(0f, 1f);
            flashes.Functions.Add(new TapFunction(0f, 1f, 1f));
            flashes.Functions.Add(new TapFunction(8f, 1f, 1f));
            flashes.Functions.Add(new TapFunction(16f, 1f, 1f));
            flashes.Functions.Add(new TapFunction(24f, 1f, 1f));
            flashes.Functions.Add(new TapFunction(32f, 1f, 1f));
            flashes.Functions.Add(new TapFunction(40f, 1f, 1f));
            flashes.Functions.Add(new TapFunction(48f, 1f, 1f));
            flashes.Functions.Add(new TapFunction(56f, 1f, 1f));
            stages = new CompositeFunction();
            stages.Functions.Add(new BoxFunction(8f, 1000f, 1f));
            stages.Functions.Add(new BoxFunction(16f, 1000f, 1f));
            stages.Functions.Add(new BoxFunction(24f, 1000f, 1f));
            stages.Functions.Add(new BoxFunction(32f, 1000f, 1f));
            stages.Functions.Add(new BoxFunction(40f, 1000f, 1f));
            stages.Functions.Add(new BoxFunction(48f, 1000f, 1f));
            stages.Functions.Add(new BoxFunction(56f, 1000f, 1f));
            // The loop ends either when the beat range is used up or when the renderer stops
            // running.
            while (Convert.ToNumber(LateCall(Timeline, "GetTimeInBpms", engine)) < Convert.ToNumber(Plus.DoOp(duration, startbpm))
                && Convert.ToBoolean(LateGet(Renderer, "Running", engine), true)) {
                beat = Convert.ToNumber(LateCall(Timeline, "GetTimeInBpms", engine)) - Convert.ToNumber(startbpm);
                elapsed = (Convert.ToNumber(LateCall(Timeline, "GetTimeInSeconds", engine)) - firsttime) * 5;
                // The phase blocks are separate ifs checked in order, so a block that pushes
                // Fvalue to the next threshold hands over in the same pass. The next block still
                // sees the old currentid, records firstbeat and recomputes Fvalue from its own
                // base.
                if (Fvalue < 75) {
                    bgColor = System.Drawing.Color.FromArgb(17, 13, 23);
                    if (currentid == 0) {
                        firstbeat = Convert.ToNumber(LateCall(Timeline, "GetTimeInSeconds", engine));
                    }
                    // Phase one uses total elapsed. After 4 seconds elapsed is 20 and elapsed/2 is
                    // 10, so Fvalue is 10*0.3+72 = 75, which ends the phase.
                    Fvalue = elapsed / 2 * 0.3 + 72;
                    currentid = 1;
                    // The phase ends early once stages gives 1 at the current beat offset.
                    if (stages.EvalF((float)beat) == 1) {
                        Fvalue = 75;
                    }
                    SetStartScale(engine, 0.6, 0.2, 0.2);
                }
                if (Fvalue >= 75 && Fvalue < 143) {
                    bgColor = System.Drawing.Color.FromArgb(2, 18, 23);
                    if (currentid == 1) {
                        // currentid is still 1 only on the first pass of this phase, so firstbeat
                        // holds elapsed/2 at entry and the phase clock starts from zero.
                        firstbeat = elapsed / 2;
                    }
                    // Fvalue jumps from about 75 to 127 on entry and rises 0.55 per unit of
                    // elapsed/2. It reaches 143 after 16/0.55, about 29.1 units, which is roughly
                    // 11.6 seconds.
                    Fvalue = (elapsed / 2 - firstbeat) * 0.55 + 127;
                    currentid = 2;
                    // The phase jumps to the next threshold when stages gives 4 at the current beat
                    // offset. Otherwise it only leaves on reaching 143 by time.
                    if (stages.EvalF((float)beat) == 4) {
                        Fvalue = 143;
                    }
                    SetStartScale(engine, 1.8, 0.05, 0.2);
                }
                if (Fvalue >= 143 && Fvalue < 213.8) {
                    bgColor = System.Drawing.Color.FromArgb(3, 22, 15);
                    if (currentid == 2) {
                        firstbeat = elapsed / 2;
                    }
                    // The phase starts at 205, 8.8 below its 213.8 limit, and at 0.45 per unit it
                    // needs about 19.6 units to get there.
                    Fvalue = (elapsed / 2 - firstbeat) * 0.45 + 205;
                    currentid = 3;
                    if (stages.EvalF((float)beat) == 6) {
                        Fvalue = 213.8;
                    }
                    SetStartScale(engine, 0.5, 0.15, 0.2);
                }
                if (Fvalue >= 213.8 && Fvalue < 448) {
                    bgColor = System.Drawing.Color.FromArgb(17, 13, 23);
                    if (currentid == 3) {
                        firstbeat = elapsed / 2;
                    }
                    // The phase starts at 422 and rises 1 per unit, so it needs 26 units, about
                    // 10.4 seconds, to reach 448.
                    Fvalue = (elapsed / 2 - firstbeat) * 1 + 422;
                    currentid = 4;
                    if (stages.EvalF((float)beat) == 7) {
                        Fvalue = 448;
                    }
                    SetStartScale(engine, 0.3, 0.3, 0.2);
                }
                // This phase has no stages check. It only leaves when its own clock, starting at
                // 835.5 and rising 0.25 per unit, passes 842.
                if (Fvalue >= 448 && Fvalue < 842) {
                    bgColor = System.Drawing.Color.FromArgb(23, 10, 7);
                    if (currentid == 4) {
                        firstbeat = elapsed / 2;
                    }
                    Fvalue = (elapsed / 2 - firstbeat) * 0.25 + 835.5;
                    currentid = 5;
                    SetStartScale(engine, 2.0, 0.4, 0.2);
                }
                // After phase five, Fvalue follows total elapsed at 6 per unit from 830 instead of
                // a phase-relative clock. A value of exactly 842 matches neither this block nor
                // phase five, so it stays unchanged.
                if (Fvalue > 842 && Fvalue < 8400000002) {
                    Fvalue = elapsed / 2 * 6 + 830;
                }
                // Each frame runs Begin, then the clear, then updates and renders the scene, oa,
                // ps3 and ps4 in turn. The flash is drawn over them, and End and Present close the
                // frame.
                LateCall(Renderer, "Begin", engine);
                LateCall(Renderer, "ClearRenderTarget", engine, bgColor);
                // The scene and both particle systems get Fvalue scaled by 0.9, while Array1_oa
                // renders with Fvalue itself.
                LateCall(Array1_scene, "Update", engine, Fvalue * 0.9);
                LateCall(Array1_scene, "ActivateCamera", engine, Fvalue * 0.9);
                // The rotation and translation of FormX and FormY grow linearly with Fvalue, using
                // a separate factor for each form and axis.
                LateSet(LateGet(Array1_oa, "FormX", engine), "PreRotZ", 0.2 * Fvalue, engine);
                LateSet(LateGet(Array1_oa, "FormY", engine), "PreRotZ", 0.2 * Fvalue, engine);
                LateSet(LateGet(Array1_oa, "FormX", engine), "PreRotY", 0.19 * Fvalue, engine);
                LateSet(LateGet(Array1_oa, "FormY", engine), "PreRotY", 0.18 * Fvalue, engine);
                LateSet(LateGet(Array1_oa, "FormX", engine), "PreRotX", 0.16 * Fvalue, engine);
                LateSet(LateGet(Array1_oa, "FormY", engine), "PreRotX", 0.15 * Fvalue, engine);
                LateSet(LateGet(Array1_oa, "FormX", engine), "TransX", 0.002 * Fvalue, engine);
                LateSet(LateGet(Array1_oa, "FormY", engine), "TransX", 0.012 * Fvalue, engine);
                LateCall(Array1_oa, "Update", engine);
                LateCall(Array1_oa, "Render", engine, Fvalue);
                LateCall(Array1_ps3, "Update", engine, Fvalue * 0.9);
                LateCall(Array1_ps3, "Render", engine, Fvalue * 0.9);
                LateCall(Array1_ps4, "Update", engine, Fvalue * 0.9);
                LateCall(Array1_ps4, "Render", engine, Fvalue * 0.9);
                // flashes has taps every 8 beats from 0 to 56. A flash is drawn only while the tap
                // value at the current beat offset is above zero.
                if (flashes.EvalF((float)beat) > 0) {
                    LateCall(Renderer, "FadeUp", engine, flashes.EvalF((float)beat));
                }
                LateCall(Renderer, "End", engine);
                LateCall(Renderer, "Present", engine);
            }
        }
    }

    /// <summary>
    /// Sets the three scale components on the Start object of Array1_oa. The active phase calls it
    /// on every pass, so the scale follows the current phase.
    /// </summary>
    private static void SetStartScale(VsaEngine engine, double scaleX, double scaleY, double scaleZ) {
        LateSet(LateGet(Array1_oa, "Start", engine), "ScaleX", scaleX, engine);
        LateSet(LateGet(Array1_oa, "Start", engine), "ScaleY", scaleY, engine);
        LateSet(LateGet(Array1_oa, "Start", engine), "ScaleZ", scaleZ, engine);
    }

    /// <summary>
    /// Resolves a named member on target at run time through JScript LateBinding. Convert.ToObject
    /// first turns target into an object the engine can bind against.
    /// </summary>
    private static object LateGet(object target, string name, VsaEngine engine) {
        LateBinding binder = new LateBinding(name);
        binder.obj = Convert.ToObject(target, engine);
        return binder.GetNonMissingValue();
    }

    /// <summary>
    /// Binds the member the same way as LateGet, but assigns value to it.
    /// </summary>
    private static void LateSet(object target, string name, object value, VsaEngine engine) {
        LateBinding binder = new LateBinding(name);
        binder.obj = Convert.ToObject(target, engine);
        binder.SetValue(value);
    }

    /// <summary>
    /// Invokes the named member with args. The params array lets calls with no arguments, such as
    /// Begin or Present, pass an empty array.
    /// </summary>
    private static object LateCall(object target, string name, VsaEngine engine, params object[] args) {
        LateBinding binder = new LateBinding(name);
        binder.obj = Convert.ToObject(target, engine);
        return binder.Call(args, false, false, engine);
    }
}
