using Dynamics;
using Microsoft.JScript;
using Microsoft.JScript.Vsa;
using System.Drawing;

public partial class SceneScript : GlobalScope {

    [JSFunctionAttribute(JSFunctionAttributeEnum.HasThisObject | JSFunctionAttributeEnum.HasEngine)]
    public static void Array1(object @this, VsaEngine u, object startbpm, object duration) {
        object bgColor = null;
        double Fvalue;
        double currentid;
        double firstbeat;
        double firsttime;
        CompositeFunction tps;
        CompositeFunction nce;
        double tempz;
        double elapsed;
        Fvalue = 0;
        currentid = 0;
        if (Convert.ToBoolean(LateGet(Renderer, "Running", u), true)) {
            firstbeat = 0;
            firsttime = Convert.ToNumber(LateCall(Timeline, "GetTimeInSeconds", u));
            tps = new CompositeFunction(((float)(0)), ((float)(1)));
            tps.Functions.Add(new TapFunction(((float)(0)), ((float)(1)), ((float)(1))));
            tps.Functions.Add(new TapFunction(((float)(8)), ((float)(1)), ((float)(1))));
            tps.Functions.Add(new TapFunction(((float)(16)), ((float)(1)), ((float)(1))));
            tps.Functions.Add(new TapFunction(((float)(24)), ((float)(1)), ((float)(1))));
            tps.Functions.Add(new TapFunction(((float)(32)), ((float)(1)), ((float)(1))));
            tps.Functions.Add(new TapFunction(((float)(40)), ((float)(1)), ((float)(1))));
            tps.Functions.Add(new TapFunction(((float)(48)), ((float)(1)), ((float)(1))));
            tps.Functions.Add(new TapFunction(((float)(56)), ((float)(1)), ((float)(1))));
            nce = new CompositeFunction();
            nce.Functions.Add(new BoxFunction(((float)(8)), 1000f, ((float)(1))));
            nce.Functions.Add(new BoxFunction(((float)(16)), 1000f, ((float)(1))));
            nce.Functions.Add(new BoxFunction(((float)(24)), 1000f, ((float)(1))));
            nce.Functions.Add(new BoxFunction(((float)(32)), 1000f, ((float)(1))));
            nce.Functions.Add(new BoxFunction(((float)(40)), 1000f, ((float)(1))));
            nce.Functions.Add(new BoxFunction(((float)(48)), 1000f, ((float)(1))));
            nce.Functions.Add(new BoxFunction(((float)(56)), 1000f, ((float)(1))));
            // Runs once per frame until the timeline reaches startbpm + duration in beats, or the
            // renderer stops running.
            while (Convert.ToNumber(LateCall(Timeline, "GetTimeInBpms", u)) < Convert.ToNumber(Plus.DoOp(duration, startbpm))
                && Convert.ToBoolean(LateGet(Renderer, "Running", u), true)) {
                tempz = Convert.ToNumber(LateCall(Timeline, "GetTimeInBpms", u)) - Convert.ToNumber(startbpm);
                elapsed = (Convert.ToNumber(LateCall(Timeline, "GetTimeInSeconds", u)) - firsttime) * 5;
                // These phase checks are sequential ifs, not else-ifs. When a phase pushes Fvalue
                // to the next threshold, the next phase's block runs in the same frame and takes
                // over the frame's colour, scale and Fvalue.
                if (Fvalue < 75) {
                    bgColor = System.Drawing.Color.FromArgb(((int)(17)), ((int)(13)), ((int)(23)));
                    if (currentid == 0) {
                        firstbeat = Convert.ToNumber(LateCall(Timeline, "GetTimeInSeconds", u));
                    }
                    // The first phase runs on its own clock, starting at 72. elapsed is seconds ×
                    // 5, so Fvalue reaches 75 after 4 seconds (elapsed / 2 = 10, and 10 × 0.3 + 72
                    // = 75).
                    Fvalue = elapsed / 2 * 0.3 + 72;
                    currentid = 1;
                    // The phase ends early once nce gives 1 at the current beat offset.
                    if (nce.EvalF(((float)(tempz))) == 1) {
                        Fvalue = 75;
                    }
                    SetStartScale(u, 0.6, 0.2, 0.2);
                }
                if (Fvalue >= 75 && Fvalue < 143) {
                    bgColor = System.Drawing.Color.FromArgb(((int)(2)), ((int)(18)), ((int)(23)));
                    // On the first frame of this phase, currentid still holds the previous phase's
                    // id. firstbeat is then rebased, so this phase starts exactly at 127 and rises
                    // by 0.55 per unit of elapsed / 2.
                    if (currentid == 1) {
                        firstbeat = elapsed / 2;
                    }
                    Fvalue = (elapsed / 2 - firstbeat) * 0.55 + 127;
                    currentid = 2;
                    // The phase jumps to the next threshold when nce gives 4 at the current beat
                    // offset. Otherwise it only leaves on reaching 143 by time.
                    if (nce.EvalF(((float)(tempz))) == 4) {
                        Fvalue = 143;
                    }
                    SetStartScale(u, 1.8, 0.05, 0.2);
                }
                if (Fvalue >= 143 && Fvalue < 213.8) {
                    bgColor = System.Drawing.Color.FromArgb(((int)(3)), ((int)(22)), ((int)(15)));
                    // firstbeat is rebased on entry, as in the earlier phases, so this phase
                    // starts at 205.
                    if (currentid == 2) {
                        firstbeat = elapsed / 2;
                    }
                    Fvalue = (elapsed / 2 - firstbeat) * 0.45 + 205;
                    currentid = 3;
                    if (nce.EvalF(((float)(tempz))) == 6) {
                        Fvalue = 213.8;
                    }
                    SetStartScale(u, 0.5, 0.15, 0.2);
                }
                if (Fvalue >= 213.8 && Fvalue < 448) {
                    bgColor = System.Drawing.Color.FromArgb(((int)(17)), ((int)(13)), ((int)(23)));
                    // The rebase makes this phase start at 422 and advance at the raw elapsed / 2
                    // rate.
                    if (currentid == 3) {
                        firstbeat = elapsed / 2;
                    }
                    Fvalue = (elapsed / 2 - firstbeat) * 1 + 422;
                    currentid = 4;
                    if (nce.EvalF(((float)(tempz))) == 7) {
                        Fvalue = 448;
                    }
                    SetStartScale(u, 0.3, 0.3, 0.2);
                }
                // This phase has no nce check. It only leaves when its own clock, starting at
                // 835.5 and rising 0.25 per unit, passes 842.
                if (Fvalue >= 448 && Fvalue < 842) {
                    bgColor = System.Drawing.Color.FromArgb(((int)(23)), ((int)(10)), ((int)(7)));
                    if (currentid == 4) {
                        firstbeat = elapsed / 2;
                    }
                    Fvalue = (elapsed / 2 - firstbeat) * 0.25 + 835.5;
                    currentid = 5;
                    SetStartScale(u, 2.0, 0.4, 0.2);
                }
                // Past 842, Fvalue follows the absolute section time again: elapsed / 2 × 6 + 830.
                if (Fvalue > 842 && Fvalue < 8400000002) {
                    Fvalue = elapsed / 2 * 6 + 830;
                }
                // Frame order: begin, clear to the phase colour, scene and camera, object, both
                // particle systems, beat flash, then end and present. The flash is drawn after
                // everything else in the frame.
                LateCall(Renderer, "Begin", u);
                LateCall(Renderer, "ClearRenderTarget", u, bgColor);
                // The scene and both particle systems run at 0.9 of Fvalue. The object's rotations
                // and render use the full Fvalue.
                LateCall(Array1_scene, "Update", u, Fvalue * 0.9);
                LateCall(Array1_scene, "ActivateCamera", u, Fvalue * 0.9);
                LateSet(LateGet(Array1_oa, "FormX", u), "PreRotZ", 0.2 * Fvalue, u);
                LateSet(LateGet(Array1_oa, "FormY", u), "PreRotZ", 0.2 * Fvalue, u);
                LateSet(LateGet(Array1_oa, "FormX", u), "PreRotY", 0.19 * Fvalue, u);
                LateSet(LateGet(Array1_oa, "FormY", u), "PreRotY", 0.18 * Fvalue, u);
                LateSet(LateGet(Array1_oa, "FormX", u), "PreRotX", 0.16 * Fvalue, u);
                LateSet(LateGet(Array1_oa, "FormY", u), "PreRotX", 0.15 * Fvalue, u);
                LateSet(LateGet(Array1_oa, "FormX", u), "TransX", 0.002 * Fvalue, u);
                LateSet(LateGet(Array1_oa, "FormY", u), "TransX", 0.012 * Fvalue, u);
                LateCall(Array1_oa, "Update", u);
                LateCall(Array1_oa, "Render", u, Fvalue);
                LateCall(Array1_ps3, "Update", u, Fvalue * 0.9);
                LateCall(Array1_ps3, "Render", u, Fvalue * 0.9);
                LateCall(Array1_ps4, "Update", u, Fvalue * 0.9);
                LateCall(Array1_ps4, "Render", u, Fvalue * 0.9);
                // tps has taps every 8 beats from 0 to 56. A flash is drawn only while the tap
                // value at the current beat offset is above zero.
                if ((((double)(tps.EvalF(((float)(tempz))))) > 0)) {
                    LateCall(Renderer, "FadeUp", u, tps.EvalF(((float)(tempz))));
                }
                LateCall(Renderer, "End", u);
                LateCall(Renderer, "Present", u);
            }
        }
    }

    /// <summary>
    /// Called every frame of a phase, so the object's start scale is re-applied each frame rather
    /// than only on phase entry.
    /// </summary>
    private static void SetStartScale(VsaEngine engine, double scaleX, double scaleY, double scaleZ) {
        LateSet(LateGet(Array1_oa, "Start", engine), "ScaleX", scaleX, engine);
        LateSet(LateGet(Array1_oa, "Start", engine), "ScaleY", scaleY, engine);
        LateSet(LateGet(Array1_oa, "Start", engine), "ScaleZ", scaleZ, engine);
    }

    /// <summary>
    /// The late-binding helpers resolve a member by name on the script object at run time.
    /// </summary>
    private static object LateGet(object target, string name, VsaEngine engine) {
        LateBinding binder = new LateBinding(name);
        binder.obj = Convert.ToObject(target, engine);
        return binder.GetNonMissingValue();
    }

    private static void LateSet(object target, string name, object value, VsaEngine engine) {
        LateBinding binder = new LateBinding(name);
        binder.obj = Convert.ToObject(target, engine);
        binder.SetValue(value);
    }

    private static object LateCall(object target, string name, VsaEngine engine, params object[] args) {
        LateBinding binder = new LateBinding(name);
        binder.obj = Convert.ToObject(target, engine);
        return binder.Call(args, false, false, engine);
    }
}
