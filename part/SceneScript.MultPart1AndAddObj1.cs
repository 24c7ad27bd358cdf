/*
 * Two timed scene routines each draw one frame per loop pass until the timeline reaches
 * startbpm+duration or the renderer stops running. MultPart1 enables two particle systems and adds
 * them to the renderer's update list for its span. Each frame it renders them into one target and
 * two sprites into another, then blurs that second target horizontally and then vertically. It
 * then composites glow, gradient and sprites to the screen, and afterwards disables and removes
 * both particle systems. AddObj1 draws an info sprite on black and fades down over its final 16
 * timeline units.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Media;
using Dynamics;
using GraphicsEngine;
using ParticleAnimation;
using FileSystem;
using Sound;
using Effects;

public partial class SceneScript
{
	/// <summary>
	/// Sync, Offset and UpdateStep are set before Enable and before the systems join the update
	/// list, so updates start on the timeline and offset by startbpm.
	/// </summary>
	public static void MultPart1(dynamic startbpm, dynamic duration)
	{
		if (((dynamic)Renderer).Running)
		{
			((dynamic)MultPart1_ps).Sync=(dynamic)Timeline;
			((dynamic)MultPart1_ps2).Sync=(dynamic)Timeline;
			((dynamic)MultPart1_ps).Offset=(float)startbpm;
			((dynamic)MultPart1_ps2).Offset=(float)startbpm;
			((dynamic)MultPart1_ps).UpdateStep=0.025f;
			((dynamic)MultPart1_ps2).UpdateStep=0.025f;
			((dynamic)MultPart1_ps).Enable=true;
			((dynamic)MultPart1_ps2).Enable=true;
			((dynamic)Renderer).UpdateRate=30;
			((dynamic)Renderer).UpdateList.Add(MultPart1_ps);
			((dynamic)Renderer).UpdateList.Add(MultPart1_ps2);

			// Checking Running in the loop lets a stopped renderer end the part early, and the
			// cleanup after the loop still runs.
			while (((dynamic)Timeline).GetTimeInBpms()<startbpm+duration && ((dynamic)Renderer).Running)
			{
				// Time restarts at zero for this part, so camera and particles use part-relative
				// time.
				var time=(float)(((dynamic)Timeline).GetTimeInBpms()-startbpm);
				((dynamic)Renderer).Begin((dynamic)MultPart1_rt1);
				((dynamic)Renderer).ClearRenderTarget();
				((dynamic)MultPart1_scene).ActivateCamera(time);
				((dynamic)MultPart1_ps).Render(time);
				((dynamic)MultPart1_ps2).Render(time);
				((dynamic)Renderer).End();

				((dynamic)Renderer).Begin((dynamic)MultPart1_srcrt);
				((dynamic)Renderer).ClearRenderTarget();
				((dynamic)MultPart1_sprite1).UpdateShape();
				((dynamic)MultPart1_sprite2).UpdateShape();
				((dynamic)MultPart1_sprite1).Render();
				((dynamic)MultPart1_sprite2).Render();
				((dynamic)Renderer).End();


				((dynamic)Renderer).BlurX((dynamic)MultPart1_srcrt,(dynamic)MultPart1_resrt,(dynamic)MultPart1_glow1,(dynamic)MultPart1_glow2,3,0.009f,1.51f);
				((dynamic)Renderer).BlurY((dynamic)MultPart1_resrt,(dynamic)MultPart1_srcrt,(dynamic)MultPart1_glow2,(dynamic)MultPart1_glow1,3,0.009f,1.51f);

				((dynamic)Renderer).Begin();
				((dynamic)Renderer).ClearRenderTarget();

				((dynamic)MultPart1_glow1).XPos=0.5f*0.9375f;
				((dynamic)MultPart1_glow1).YPos=0.5f*0.9375f;
				((dynamic)MultPart1_glow1).Intensity=1;
				((dynamic)MultPart1_glow1).UpdateShape();
				((dynamic)MultPart1_glow1).Render();

				((dynamic)MultPart1_gradient).UpdateShape();
				((dynamic)MultPart1_gradient).Render();

				((dynamic)MultPart1_sprite1).UpdateShape();
				((dynamic)MultPart1_sprite2).UpdateShape();
				((dynamic)MultPart1_sprite1).Render();
				((dynamic)MultPart1_sprite2).Render();

				((dynamic)Renderer).End();

				((dynamic)Renderer).Present();
			}

			((dynamic)MultPart1_ps).Enable=false;
			((dynamic)MultPart1_ps2).Enable=false;
			((dynamic)Renderer).UpdateList.Remove(MultPart1_ps);
			((dynamic)Renderer).UpdateList.Remove(MultPart1_ps2);
		}
	}

	public static void AddObj1(object @this, Microsoft.JScript.Vsa.VsaEngine engine, dynamic startbpm, dynamic duration)
	{
		if (((dynamic)Renderer).Running)
		{

			while (((dynamic)Timeline).GetTimeInBpms()<startbpm+duration && ((dynamic)Renderer).Running)
			{
				var time=(float)(((dynamic)Timeline).GetTimeInBpms()-startbpm);
				((dynamic)Renderer).Begin();
				((dynamic)Renderer).ClearRenderTarget(Color.FromArgb(0,0,0));
				((dynamic)AddObj1_infosprite).UpdateShape();
				((dynamic)AddObj1_infosprite).Render();

				// With duration 64, the factor is 0 at time 48, 0.5 at 56 and reaches 1 at 64.
				if (time>duration-16)
				{
					((dynamic)Renderer).FadeDown((float)((time-duration+16)/16.0));
				}

				((dynamic)Renderer).End();
				((dynamic)Renderer).Present();
			}
		}
	}
}
