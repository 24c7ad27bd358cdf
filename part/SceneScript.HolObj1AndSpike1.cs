/*
 * Two JScript-callable scene routines each block in a frame loop until the renderer stops or the
 * timeline reaches startbpm plus duration. Each frame draws a glow-source scene into an offscreen
 * target and blurs it horizontally into a second target, then vertically back. It then draws the
 * main scene, camera, particle systems and glow object to the screen and presents. Renderer,
 * Timeline and the per-scene objects are shared members of the partial class, used through dynamic
 * calls. HolObj1 fades out over its last four beats, and Spike1 fades in over its first beat.
 */
using Microsoft.JScript;
using Microsoft.JScript.Vsa;

public partial class SceneScript
{
	/// <summary>
	/// These flags make the JScript runtime pass the calling this object and the engine ahead of
	/// the script's own arguments.
	/// </summary>
	[JSFunction(JSFunctionAttributeEnum.HasThisObject | JSFunctionAttributeEnum.HasEngine)]
	public static void HolObj1(object @this, VsaEngine engine, object startbpm, object duration) { 
		// There is one frame per iteration. A duration of zero or less ends the loop before any
		// frame is drawn.
		while (((dynamic)Renderer).Running && ((dynamic)Timeline).GetTimeInBpms() < (dynamic)startbpm + (dynamic)duration) {
			// Elapsed beats are scaled by 0.4, so 10 beats after startbpm gives a time of 4.0.
			var time = (float)((((dynamic)Timeline).GetTimeInBpms() - (dynamic)startbpm) * 0.4);
			// Because ps and ps2 receive time/0.75, they advance about 1.33 times faster than the
			// other systems.
			var scale = 0.75f;
			
			((dynamic)Renderer).Begin((dynamic)HolObj1_rt1);
				((dynamic)Renderer).ClearRenderTarget(0,0,0);
				((dynamic)HolObj1_sceneglow).Update(time);	
				((dynamic)HolObj1_sceneglow).Render();
			((dynamic)Renderer).End();
			
			((dynamic)Renderer).BlurX((dynamic)HolObj1_rt1, (dynamic)HolObj1_rt2, (dynamic)HolObj1_glow, (dynamic)HolObj1_glow2, 3, 0.005f, 0.99f);
			((dynamic)Renderer).BlurY((dynamic)HolObj1_rt2, (dynamic)HolObj1_rt1, (dynamic)HolObj1_glow2, (dynamic)HolObj1_glow, 3, 0.005f, 0.99f);
			
			((dynamic)Renderer).Begin();
				((dynamic)Renderer).ClearRenderTarget(31, 36, 44);
				((dynamic)HolObj1_scene).Update(time);
				((dynamic)HolObj1_scene).Render();
				
				((dynamic)HolObj1_scene).ActivateCamera(time);
				
				((dynamic)HolObj1_ps3).Update(time);
				((dynamic)HolObj1_ps3).Render(time);
				((dynamic)HolObj1_ps4).Update(time);
				((dynamic)HolObj1_ps4).Render(time);
				
				((dynamic)HolObj1_ps).Update(time/scale);
				((dynamic)HolObj1_ps).Render(time/scale);
				((dynamic)HolObj1_ps2).Update(time/scale);
				((dynamic)HolObj1_ps2).Render(time/scale);
			
				((dynamic)HolObj1_glow).XPos = 0.484375f;
				((dynamic)HolObj1_glow).YPos = 0.484375f;
				((dynamic)HolObj1_glow).Intensity = 1;
				((dynamic)HolObj1_glow).UpdateShape();
				((dynamic)HolObj1_glow).Render();	
			
			// Dividing by 0.4 recovers elapsed beats. With a duration of 32, beat 30 gives
			// (30-32+4)/4 = 0.5, and this rises toward 1 at the end.
			if (time/0.4 > (dynamic)duration - 4)
				((dynamic)Renderer).FadeDown((float)((time/0.4 - (dynamic)duration + 4) / 4));			
			((dynamic)Renderer).End();
			
			((dynamic)Renderer).Present();
		}
	}

	[JSFunction(JSFunctionAttributeEnum.HasThisObject | JSFunctionAttributeEnum.HasEngine)]
	public static void Spike1(object @this, VsaEngine engine, object startbpm, object duration) {
		while (((dynamic)Renderer).Running && ((dynamic)Timeline).GetTimeInBpms() < (dynamic)startbpm + (dynamic)duration) { 
			// This value is in raw beats, and every consumer below halves it.
			var time = (float)(((dynamic)Timeline).GetTimeInBpms() - (dynamic)startbpm);
		
			((dynamic)Renderer).Begin((dynamic)Spike1_rt1);
				((dynamic)Renderer).ClearRenderTarget(0,0,0);
				((dynamic)Spike1_sceneglow).Update(time*0.5f);
				((dynamic)Spike1_sceneglow).Render();
			((dynamic)Renderer).End();
			
			((dynamic)Renderer).BlurX((dynamic)Spike1_rt1, (dynamic)Spike1_rt2, (dynamic)Spike1_glow, (dynamic)Spike1_glow2, 3, 0.008f, 1.21f);
			((dynamic)Renderer).BlurY((dynamic)Spike1_rt2, (dynamic)Spike1_rt1, (dynamic)Spike1_glow2, (dynamic)Spike1_glow, 3, 0.008f, 1.21f);
			
			((dynamic)Renderer).Begin();
				((dynamic)Renderer).ClearRenderTarget(0, 0, 0);
				((dynamic)Spike1_scene).Update(time*0.5f);
				((dynamic)Spike1_scene).Render();
				
				((dynamic)Spike1_scene).ActivateCamera(time*0.5f);
				
				((dynamic)Spike1_ps3).Update(time*0.5f);
				((dynamic)Spike1_ps3).Render(time*0.5f);
				((dynamic)Spike1_ps4).Update(time*0.5f);
				((dynamic)Spike1_ps4).Render(time*0.5f);
				
				((dynamic)Spike1_glow).XPos = 0.484375f;
				((dynamic)Spike1_glow).YPos = 0.484375f;
				((dynamic)Spike1_glow).Intensity = 1;
				((dynamic)Spike1_glow).UpdateShape();
				((dynamic)Spike1_glow).Render();	
			
			// At 0.25 beats in, FadeUp receives 0.75. It shrinks to 0 at beat 1, and after that no
			// fade is applied.
			if (time < 1) {
				((dynamic)Renderer).FadeUp(1-time);
			}		
			((dynamic)Renderer).End();
			
			((dynamic)Renderer).Present();
		}
	}
}
