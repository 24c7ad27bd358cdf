/*
 * Sten1 and Obj1 are timed scene routines that the JScript runtime can call on SceneScript. Each
 * runs frame by frame while the renderer is running and the timeline is before startbpm plus
 * duration. They draw through global fields that they share: Renderer, Timeline, and their scene
 * and system fields. Both use the shared CurrentIndex field as their loop counter. Sten1 registers
 * its systems with the renderer's update list before its loop and removes them after it. Obj1
 * draws a glow pass into a render target, blurs it, and then draws the main pass over it.
 */
using System.Windows.Forms;
using System.Resources;
using Microsoft.JScript;
using Microsoft.JScript.Vsa;
using Dynamics;


public partial class SceneScript : GlobalScope {
    /// <summary>
    /// The two flags make the JScript runtime pass the calling object and the engine as the first
    /// two arguments, ahead of startbpm and duration.
    /// </summary>
    [JSFunction(JSFunctionAttributeEnum.HasThisObject | JSFunctionAttributeEnum.HasEngine)]
    public static void Sten1(object @this, VsaEngine engine, object startbpm, object duration) {
        if (((dynamic)Renderer).Running) {
            var attack = new LFO(LFOMode.Sine, 10.0f, 0.0f, 0.9f, 0.0f);
            // The 0.0333 update step is 1/30 of a unit and matches the UpdateRate of 30 set after
            // this loop.
            for (CurrentIndex = 0; (dynamic)CurrentIndex < (dynamic)Sten1_count; CurrentIndex = (dynamic)CurrentIndex + 1) {
                ((dynamic)Sten1_systems)[(dynamic)CurrentIndex].Sync = (dynamic)Timeline;
                ((dynamic)Sten1_systems)[(dynamic)CurrentIndex].UpdateStep = 0.03333333333333333f;
                ((dynamic)Sten1_systems)[(dynamic)CurrentIndex].Enable = true;
                ((dynamic)Renderer).UpdateList.Add(((dynamic)Sten1_systems)[(dynamic)CurrentIndex]);

            }
            ((dynamic)Renderer).UpdateRate = 30;
            // With startbpm 16 and duration 8, frames run until the timeline reaches 24 bpms, and
            // time counts up from 0 to 8.
            while ((((dynamic)Timeline).GetTimeInBpms() < (dynamic)duration + (dynamic)startbpm) && ((dynamic)Renderer).Running) {
                var time = (float)(((dynamic)Timeline).GetTimeInBpms() - (dynamic)startbpm);

                ((dynamic)Renderer).Begin();
                ((dynamic)Renderer).ClearRenderTarget();

                ((dynamic)Sten1_scene).Update(time);
                ((dynamic)Sten1_scene).Render();
                ((dynamic)Sten1_scene).ActivateCamera(time);


                // The systems are drawn after the scene inside the same Begin/End pair, so they
                // land on the same frame.
                for (CurrentIndex = 0; (dynamic)CurrentIndex < (dynamic)Sten1_count; CurrentIndex = (dynamic)CurrentIndex + 1) {
                    ((dynamic)Sten1_systems)[(dynamic)CurrentIndex].Render(time);
                }
                ((dynamic)Renderer).End();
                ((dynamic)Renderer).Present();
            }
        }
        // This is outside the Running check, so the systems are disabled and removed even when no
        // frame was drawn.
        for (CurrentIndex = 0; (dynamic)CurrentIndex < (dynamic)Sten1_count; CurrentIndex = (dynamic)CurrentIndex + 1) {
            ((dynamic)Sten1_systems)[(dynamic)CurrentIndex].Enable = false;
            ((dynamic)Renderer).UpdateList.Remove(((dynamic)Sten1_systems)[(dynamic)CurrentIndex]);
        }
    }

    [JSFunction(JSFunctionAttributeEnum.HasThisObject | JSFunctionAttributeEnum.HasEngine)]
    public static void Obj1(object @this, VsaEngine engine, object startbpm, object duration) {
        if (((dynamic)Renderer).Running) {
            // The tap function is driven by the fractional beat position at the end of each frame
            // to fade the image.
            var func = new CompositeFunction();
            func.Functions.Add(new TapFunction(0.05f, 0.9f, 0.3f));
            while ((((dynamic)Timeline).GetTimeInBpms() < (dynamic)duration + (dynamic)startbpm) && ((dynamic)Renderer).Running) {
                // Elapsed bpms are scaled by 0.2, so 8 elapsed bpms reach the scenes as 1.6.
                var time = (float)((((dynamic)Timeline).GetTimeInBpms() - (dynamic)startbpm) * 0.2);
                ((dynamic)Renderer).Begin((dynamic)Obj1_rt1);
                ((dynamic)Renderer).ClearRenderTarget(0, 0, 0);
                ((dynamic)Obj1_sceneglow).Update(time);
                ((dynamic)Obj1_sceneglow).Render();

                ((dynamic)Renderer).End();
                ((dynamic)Renderer).BlurX((dynamic)Obj1_rt1, (dynamic)Obj1_rt2, (dynamic)Obj1_glow, (dynamic)Obj1_glow2, 3, 0.016f, 1.21f);
                ((dynamic)Renderer).BlurY((dynamic)Obj1_rt2, (dynamic)Obj1_rt1, (dynamic)Obj1_glow2, (dynamic)Obj1_glow, 3, 0.016f, 1.21f);
                ((dynamic)Renderer).Begin();
                ((dynamic)Renderer).ClearRenderTarget(0, 0, 0);

                ((dynamic)Obj1_scene).Update(time);

                ((dynamic)Obj1_scene).Render();
                ((dynamic)Obj1_scene).ActivateCamera(time);

                ((dynamic)Obj1_ps3).Update(time);
                ((dynamic)Obj1_ps3).Render(time);

                ((dynamic)Obj1_ps4).Update(time);
                ((dynamic)Obj1_ps4).Render(time);

                ((dynamic)Obj1_glow).XPos = 0.484375f;
                ((dynamic)Obj1_glow).YPos = 0.484375f;
                ((dynamic)Obj1_glow).Intensity = 1;
                ((dynamic)Obj1_glow).UpdateShape();
                ((dynamic)Obj1_glow).Render();

                // Dividing by 0.2 undoes the scaling, and % 1 keeps the position within the beat.
                // For example, 3.25 elapsed bpms give time 0.65, which becomes 0.25.
                if (func.EvalF((float)(time / 0.2 % 1)) > 0.0) {
                    ((dynamic)Renderer).FadeUp(func.EvalF((float)(time / 0.2 % 1)));

                }
                ((dynamic)Renderer).End();
                ((dynamic)Renderer).Present();
            }
        }
    }

}
