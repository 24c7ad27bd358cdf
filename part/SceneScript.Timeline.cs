/*
 * Builds a beat-timed sequence of rendering parts from JScript source run by the Microsoft.JScript
 * engine, then plays the parts in order. RunTimeline puts this object on the engine's scope stack
 * and imports the namespaces the scripts use. It then compiles each part's source into a function
 * and loads every scene, texture, render target, sprite and particle system into fields of this
 * object, where the part bodies find them by name. Last, it starts the music and the timeline and
 * calls the parts one after another, passing each its start beat and its length in beats. Each
 * part runs its own frame loop until the beat clock passes start plus length, so the sequence
 * follows the clock rather than a frame count. CallMember, GetMember, SetMember and GetSceneNode
 * give the setup code late-bound access to members of objects held as plain object fields.
 */
using System;
using Microsoft.JScript;

using GraphicsEngine;
using FileSystem;
using Dynamics;
using ParticleAnimation;
using Effects;
using Sound;

public partial class SceneScript : GlobalScope {
	/// <summary>
	/// Runs the whole sequence on the calling thread and returns null. It returns once the last
	/// part has finished or an exception has been caught and printed. The part functions can rely
	/// on the assets they read only because every asset field is assigned before the first part is
	/// called. The scope pushed at entry is popped on both the normal path and the caught-exception
	/// path.
	/// </summary>
	public object RunTimeline() {
		// Puts this object on top of the engine's scope stack. Every part call below takes its
		// this-object from ScriptObjectStackTop, and PopScriptObject at the end of the method
		// removes this entry again.
		engine.PushScriptObject((ScriptObject)this);
		// These imports are registered before any part source is declared, so the bodies can use
		// short names such as CompositeFunction, Color, SpriteBlend or Cluster from these
		// namespaces.
		Import.JScriptImport("System", engine);
		Import.JScriptImport("System.Windows.Forms", engine);
		Import.JScriptImport("System.Drawing", engine);
		Import.JScriptImport("GraphicsEngine", engine);
		Import.JScriptImport("FileSystem", engine);
		Import.JScriptImport("Dynamics", engine);
		Import.JScriptImport("ParticleAnimation", engine);
		Import.JScriptImport("Effects", engine);
		Import.JScriptImport("Sound", engine);
// Declares Part1 from its source. The JSLocalField table puts the parameters in slots 0 and 1 and
// the body's locals in later slots. Part1_ps is added to g.UpdateList with a 1/120 step and
// removed after the loop. t is the raw beat clock, not offset by startbpm, so it equals part time
// only at the scheduled start of 0. f sets the particle grey: col 0.1 gives 25. The logo branches
// match f2 to the values 1 to 5, with boxes beginning at beats 28.5, 29.25, 30, 30.75 and 31.5.
// The logo width is n/640, so 132 gives 0.20625, XPos 0.103125 and TU2 of width/0.8. FadeDown
// covers the last 4 beats: t=62 gives 0.5.
Part1Script = FunctionDeclaration.JScriptFunctionDeclaration(typeof(SceneScript).TypeHandle, @"Part1", @"Part1", new string[]{"startbpm","duration"}, new Microsoft.JScript.JSLocalField[]{new Microsoft.JScript.JSLocalField("startbpm", typeof(Object).TypeHandle, 0),new Microsoft.JScript.JSLocalField("duration", typeof(Object).TypeHandle, 1),new Microsoft.JScript.JSLocalField("f", typeof(CompositeFunction).TypeHandle, 2),new Microsoft.JScript.JSLocalField("f2", typeof(CompositeFunction).TypeHandle, 3),new Microsoft.JScript.JSLocalField("f3", typeof(CompositeFunction).TypeHandle, 4),new Microsoft.JScript.JSLocalField("t", typeof(Object).TypeHandle, 5),new Microsoft.JScript.JSLocalField("col", typeof(double).TypeHandle, 6)}, false, false, @"function Part1( startbpm, duration )
{
	if( g.Running )
	{
	
	//	Music.EnableSpectrum();
	//	for( var i = 0; i < 512; i++ )
	//		Console.WriteLine( Music.Spectrum[10] );

		Part1_ps.Sync = s;
		Part1_ps.UpdateStep = 1/120.0;
		Part1_ps.Enable = true;
		g.UpdateRate = 40;
		g.UpdateList.Add( Part1_ps );
		
		var f = new CompositeFunction( 0, 1 );

		f.Functions.Add( new LinearInterpolator( 0, 3*4, 0, 0.1 ) );
		f.Functions.Add( new LinearInterpolator( 3*4, 5*4, 0.1, 1 ) );
		f.Functions.Add( new LinearInterpolator( 5*4, 10*4, 0.1, 0.1 ) );
		f.Functions.Add( new LinearInterpolator( 10*4, 12*4, 0.1, 1 ) );
		f.Functions.Add( new LinearInterpolator( 12*4, 14*4, 1, 0.2 ) );
		f.Functions.Add( new BoxFunction( 14*4, 100, 0.2 ) );
		
		f.Functions.Add( new TapFunction( 7*4+0.5, 	   1, 0.5 ) );
		f.Functions.Add( new TapFunction( 7*4+0.5+1*3.0/4, 1, 0.5 ) );
		f.Functions.Add( new TapFunction( 7*4+0.5+2*3.0/4, 1, 0.5 ) );
		f.Functions.Add( new TapFunction( 7*4+0.5+3*3.0/4, 1, 0.5 ) );
		f.Functions.Add( new TapFunction( 7*4+0.5+4*3.0/4, 1, 0.5 ) );
		f.Functions.Add( new TapFunction( 12*4+0.5, 	    1, 0.5 ) );
		f.Functions.Add( new TapFunction( 12*4+0.5+1*3.0/4, 1, 0.5 ) );
		f.Functions.Add( new TapFunction( 12*4+0.5+2*3.0/4, 1, 0.5 ) );
		f.Functions.Add( new TapFunction( 12*4+0.5+3*3.0/4, 1, 0.5 ) );
		f.Functions.Add( new TapFunction( 12*4+0.5+4*3.0/4, 1, 0.5 ) );

		var f2 = new CompositeFunction();
		f2.Functions.Add( new BoxFunction( 7*4 + 0.5, 1000, 1 ) );
		f2.Functions.Add( new BoxFunction( 7*4 + 0.5 + 1*3.0/4, 1000, 1 ) );
		f2.Functions.Add( new BoxFunction( 7*4 + 0.5 + 2*3.0/4, 1000, 1 ) );
		f2.Functions.Add( new BoxFunction( 7*4 + 0.5 + 3*3.0/4, 1000, 1 ) );
		f2.Functions.Add( new BoxFunction( 7*4 + 0.5 + 4*3.0/4, 1000, 1 ) );

		var f3 = new CompositeFunction();
		f3.Functions.Add( new LinearInterpolator( 7*4 + 0.5, 7*4 + 0.5 + 1*3.0/4, 1, 0.1 ) );
		f3.Functions.Add( new LinearInterpolator( 7*4 + 0.5 + 1*3.0/4, 7*4 + 0.5 + 2*3.0/4, 1, 0.4 ) );
		f3.Functions.Add( new LinearInterpolator( 7*4 + 0.5 + 2*3.0/4, 7*4 + 0.5 + 3*3.0/4, 1, 0.4 ) );
		f3.Functions.Add( new LinearInterpolator( 7*4 + 0.5 + 3*3.0/4, 7*4 + 0.5 + 4*3.0/4, 1, 0.4 ) );
		f3.Functions.Add( new LinearInterpolator( 7*4 + 0.5 + 4*3.0/4, 7*4 + 0.5 + 5*3.0/4, 1, 0.4 ) );
		f3.Functions.Add( new LinearInterpolator( 7*4 + 0.5 + 5*3.0/4, 7*4 + 0.5 + 6*3.0/4, 1, 1 ) );



		while( s.GetTimeInBpms() < (duration+startbpm) && g.Running )
		{
			var t = s.GetTimeInBpms();



			var col = f.EvalF( t );
	//		Console.WriteLine( f.EvalF( t ) );
			Part1_vis.SpriteColor = System.Drawing.Color.FromArgb( (int)(col*255), (int)(col*255), (int)(col*255) );

			g.Begin();
			g.ClearRenderTarget(2,5,8);
			Part1_scene.Update( (t*0.1) );
			Part1_scene.ActivateCamera( (t*0.1) );
	//		Part1_ps.Update( t );
			Part1_ps.Render( (t*0.1) );

			if( f2.EvalF( t ) == 1 )
			{
				Part1_logo.XPos = ((1/640.0*512)/512*132)/2;
				Part1_logo.YPos = 0.75;
				Part1_logo.TU1 = 0.0;
				Part1_logo.TV1 = 0.0;
				Part1_logo.TU2 = ((1/640.0*512)/512*132)*1/0.8;
				Part1_logo.TV2 = 1.0;
				Part1_logo.Width = (1/640.0*512)/512*132;
				Part1_logo.Height =1/480.0*512;
				Part1_logo.UpdateShape();
				Part1_logo.BlendMode = SpriteBlend.Add;
				Part1_logo.Intensity = f3.EvalF(t);

				Part1_logo.Render();
			}
			else if( f2.EvalF( t ) == 2 )
			{
				//Part1_logo.XPos = ((1/640.0*512/512)*215)/2;
				Part1_logo.XPos = ((1/640.0*512)/ 512*215)/2;
				Part1_logo.YPos = 0.75;
				Part1_logo.TU1 = 0.0;
				Part1_logo.TV1 = 0.0;
				Part1_logo.TU2 = ((1/640.0*512)/512*215)*1/0.8;
				Part1_logo.TV2 = 1.0;
				Part1_logo.Width = (1/640.0*512)/512*215;
				Part1_logo.Height =1/480.0*512;
				Part1_logo.UpdateShape();
				Part1_logo.BlendMode = SpriteBlend.Add;
				Part1_logo.Intensity = f3.EvalF(t);
				Part1_logo.Render();
			}
			else if( f2.EvalF( t ) == 3 )
			{
				Part1_logo.XPos = ((1/640.0*512/512)*282)/2;
				Part1_logo.YPos = 0.75;
				Part1_logo.TU1 = 0.0;
				Part1_logo.TV1 = 0.0;
				Part1_logo.TU2 = ((1/640.0*512)/512*282)*1/0.8;
				Part1_logo.TV2 = 1.0;
				Part1_logo.Width = (1/640.0*512)/512*282;
				Part1_logo.Height =1/480.0*512;
				Part1_logo.UpdateShape();
				Part1_logo.BlendMode = SpriteBlend.Add;
				Part1_logo.Intensity = f3.EvalF(t);
				Part1_logo.Render();
			}
			else if( f2.EvalF( t ) == 4 )
			{
				Part1_logo.XPos = ((1/640.0*512/512)*372)/2;
				Part1_logo.YPos = 0.75;
				Part1_logo.TU1 = 0.0;
				Part1_logo.TV1 = 0.0;
				Part1_logo.TU2 = ((1/640.0*512)/512*372)*1/0.8;
				Part1_logo.TV2 = 1.0;
				Part1_logo.Width = (1/640.0*512)/512*372;
				Part1_logo.Height =1/480.0*512;
				Part1_logo.UpdateShape();
				Part1_logo.BlendMode = SpriteBlend.Add;
				Part1_logo.Intensity = f3.EvalF(t);
				Part1_logo.Render();
			}
			else if( f2.EvalF( t ) == 5 )
			{
				Part1_logo.XPos = ((1/640.0*512/512)*512)/2;
				Part1_logo.YPos = 0.75;
				Part1_logo.TU1 = 0.0;
				Part1_logo.TV1 = 0.0;
				Part1_logo.TU2 = 1.0;
				Part1_logo.TV2 = 1.0;
				Part1_logo.Width = (1/640.0*512)/512*512;
				Part1_logo.Height =1/480.0*512;
				Part1_logo.UpdateShape();
				Part1_logo.BlendMode = SpriteBlend.Add;
				Part1_logo.Intensity = 1;
				Part1_logo.Render();
			}

			if( t > (duration-4) )
			{
				g.FadeDown( (t-duration+4)/4.0 );
			}

			g.End();
			g.Present();
			

		}
		
		g.UpdateList.Remove( Part1_ps );
		Part1_ps.Enable = false;
	}
}", null, engine);
// Declares MultPart1, a three-pass frame loop. Both particle systems get the clock, an Offset of
// startbpm and a 1/40 step, and are registered in g.UpdateList only while the loop runs. Each
// frame renders particles into rt1. It then draws the two sprites that sample rt1 into the
// 128-sized srcrt, the second sprite turned 180. BlurX carries srcrt into resrt and BlurY carries
// it back to srcrt, so glow1, which samples srcrt, shows the blur on screen under the multiply
// gradient and the sprites. In JScript 2 / 64 is 0.03125, which puts glow1 at 0.46875.
MultPart1Script = FunctionDeclaration.JScriptFunctionDeclaration(typeof(SceneScript).TypeHandle, @"MultPart1", @"MultPart1", new string[]{"startbpm","duration"}, new Microsoft.JScript.JSLocalField[]{new Microsoft.JScript.JSLocalField("startbpm", typeof(Object).TypeHandle, 0),new Microsoft.JScript.JSLocalField("duration", typeof(Object).TypeHandle, 1),new Microsoft.JScript.JSLocalField("t", typeof(Object).TypeHandle, 2)}, false, false, @"function MultPart1( startbpm, duration )
{
	if( g.Running )
	{
		MultPart1_ps.Sync = s;
		MultPart1_ps2.Sync = s;
		MultPart1_ps.Offset = startbpm;
		MultPart1_ps2.Offset = startbpm;
		MultPart1_ps.UpdateStep = 1/40.0;
		MultPart1_ps2.UpdateStep = 1/40.0;
		MultPart1_ps.Enable = true;
		MultPart1_ps2.Enable = true;
		g.UpdateRate = 30;
		g.UpdateList.Add( MultPart1_ps );
		g.UpdateList.Add( MultPart1_ps2 );

		while( s.GetTimeInBpms() < (duration+startbpm) && g.Running )
		{
			var t = (s.GetTimeInBpms()-startbpm);

			
			g.Begin( MultPart1_rt1 );
			g.ClearRenderTarget();
			MultPart1_scene.ActivateCamera( t );
			//MultPart1_ps.Update( t);
			MultPart1_ps.Render( t );
			//MultPart1_ps2.Update( t );
			MultPart1_ps2.Render( t);
			g.End();
			
			
			g.Begin( MultPart1_srcrt );
			g.ClearRenderTarget();
			MultPart1_sprite1.UpdateShape();
			MultPart1_sprite2.UpdateShape();
			MultPart1_sprite1.Render();
			MultPart1_sprite2.Render();
			//gradient.UpdateShape();
			//gradient.Render();
			g.End();
			
			
			g.BlurX( MultPart1_srcrt, MultPart1_resrt, MultPart1_glow1, MultPart1_glow2, 3, 0.009, 1.51);
			g.BlurY( MultPart1_resrt, MultPart1_srcrt, MultPart1_glow2, MultPart1_glow1, 3, 0.009, 1.51 );
			
			g.Begin();
			g.ClearRenderTarget();

		
			MultPart1_glow1.XPos = 0.5 - 2 / 64;
			MultPart1_glow1.YPos = 0.5 - 2 / 64;
			MultPart1_glow1.Intensity = 1;
			MultPart1_glow1.UpdateShape();
			MultPart1_glow1.Render();
			MultPart1_gradient.UpdateShape();
			MultPart1_gradient.Render();
			MultPart1_sprite1.UpdateShape();
			MultPart1_sprite2.UpdateShape();
			MultPart1_sprite1.Render();
			MultPart1_sprite2.Render();

		
			g.End();
			g.Present();

		}

		MultPart1_ps.Enable = false;
		MultPart1_ps2.Enable = false;
		g.UpdateList.Remove( MultPart1_ps );
		g.UpdateList.Remove( MultPart1_ps2 );
	}
}", null, engine);
// Declares AddObj1, which draws one info sprite on a black clear every frame for the whole part. t
// counts beats from startbpm. During the last 16 beats FadeDown gets (t-duration+16)/16, so with
// the scheduled 48 beats t=40 gives 0.5 and t=48 gives 1. Nothing is registered in g.UpdateList,
// so there is nothing to remove after the loop.
AddObj1Script = FunctionDeclaration.JScriptFunctionDeclaration(typeof(SceneScript).TypeHandle, @"AddObj1", @"AddObj1", new string[]{"startbpm","duration"}, new Microsoft.JScript.JSLocalField[]{new Microsoft.JScript.JSLocalField("startbpm", typeof(Object).TypeHandle, 0),new Microsoft.JScript.JSLocalField("duration", typeof(Object).TypeHandle, 1),new Microsoft.JScript.JSLocalField("t", typeof(Object).TypeHandle, 2)}, false, false, @"function AddObj1( startbpm, duration )
{
	if( g.Running )
	{
		while( s.GetTimeInBpms() < (duration+startbpm) && g.Running )
		{
			var t = (s.GetTimeInBpms()-startbpm);

			g.Begin();
			g.ClearRenderTarget(Color.FromArgb(0,0,0));
			

			//AddObj1_scene.Update(t);
			//AddObj1_scene.Render();
			
			AddObj1_infosprite.UpdateShape();
			AddObj1_infosprite.Render();		
			
			if( t > (duration-16) )
			{
				g.FadeDown( (t-duration+16)/16.0 );
			}
			
			g.End();
			g.Present();


		}
	}	
}", null, engine);
// Declares AddHus1. The two twirls get strengths 2cos(0.4t) and -2cos(0.2t), scaled by f, which
// ramps from 0 to 5 between part beats 16 and 32. Then t is divided by 3. The scene renders into
// rt1, and the grid built over rt1 warps it into rt2. The rt2 sprite is drawn twice, the second
// time with Width -1. The creds test uses t*3 to undo the division, so creds1 shows for the first
// 16 of the 32 beats. The f2 tap at 5.25 on the scaled clock falls at beat 15.75, and any nonzero
// f2 value triggers FadeUp.
SceneFunction = FunctionDeclaration.JScriptFunctionDeclaration(typeof(SceneScript).TypeHandle, @"AddHus1", @"AddHus1", new string[]{"startbpm","duration"}, new Microsoft.JScript.JSLocalField[]{new Microsoft.JScript.JSLocalField("startbpm", typeof(Object).TypeHandle, 0),new Microsoft.JScript.JSLocalField("duration", typeof(Object).TypeHandle, 1),new Microsoft.JScript.JSLocalField("f2", typeof(CompositeFunction).TypeHandle, 2),new Microsoft.JScript.JSLocalField("f", typeof(CompositeFunction).TypeHandle, 3),new Microsoft.JScript.JSLocalField("t", typeof(Object).TypeHandle, 4)}, false, false, @"function AddHus1( startbpm, duration )
{
	if( g.Running )
	{
		var f2 = new CompositeFunction();
		f2.Functions.Add( new TapFunction( 5.25, 0.6, 0.8 ) );
	
		var f = new CompositeFunction();
		f.Functions.Add( new LinearInterpolator( 4*4, 8*4, 0, 5 ) );
		while( s.GetTimeInBpms() < (duration+startbpm) && g.Running )
		{
			var t = s.GetTimeInBpms() - startbpm;

			AddHus1_twirl1.xPos = 0.5 ;//+ Math.cos( t*1 + 1)*0.32;
			AddHus1_twirl1.yPos = 0.5 ;//+ Math.sin( t*0.96 + 1)*0.32;
			AddHus1_twirl2.xPos = 0.2 ;//+ Math.cos( t*1 + 1)*0.32;
			AddHus1_twirl2.yPos = 0.4 ;//+ Math.sin( t*0.96 + 1)*0.32;
			//pinch2.xPos = 0.5 ;//+ Math.cos( t*1.2 + 2)*0.7;
			//pinch2.yPos = 0.5 ;//+ Math.sin( t*1.6 + 2)*0.7;
				
			AddHus1_twirl1.Strength = 2*Math.cos(t*0.4) * f.EvalF(t);
			AddHus1_twirl2.Strength = -2*Math.cos(t*0.2) * f.EvalF(t);
			AddHus1_twirl1.Radius = 0.7;
			AddHus1_twirl2.Radius = 0.7;		
				
			t /= 3.0;
				
			//grid.xPos += 0.002;
			//grid.yPos += 0.001;
			AddHus1_grid.xPos = 0.5;
			AddHus1_grid.yPos = 0.5;
				
			AddHus1_grid.Zoom = 1;//Math.cos( t*0.5 )*0.5+0.8;
			//pinch.Strength -= 0.01;
			//grid.Angle -= 0.002;
			AddHus1_grid.Update();

				
			g.Begin(AddHus1_rt1);
			g.ClearRenderTarget(Color.FromArgb(0,0,0));
			AddHus1_scene.Update( t );
			AddHus1_scene.Render();
			g.End();
			
			g.Begin(AddHus1_rt2);
			g.ClearRenderTarget(Color.FromArgb(0,0,0));
			AddHus1_scensprite.UpdateShape();
			AddHus1_grid.UpdateShape()
			AddHus1_grid.Render();
			g.End();
				
			
			g.Begin();
			//g.ClearRenderTarget(Color.FromArgb(0,9,51));
			//g.ClearRenderTarget(Color.FromArgb(79,0,0));
			//g.ClearRenderTarget(Color.FromArgb(28,0,0));
			//g.ClearRenderTarget(Color.FromArgb(6,20,0));
			//g.ClearRenderTarget(Color.FromArgb(37,0,4));
			//g.ClearRenderTarget(Color.FromArgb(0,30,26));
			g.ClearRenderTarget(Color.FromArgb(24,0,0));
								
			AddHus1_scensprite2.Height = 1;
			AddHus1_scensprite2.Width = 1;
			AddHus1_scensprite2.Angle = 0;
			AddHus1_scensprite2.UpdateShape();
			AddHus1_scensprite2.Render();
						
				
				
			AddHus1_scensprite2.Height = 1;
			AddHus1_scensprite2.Width = -1;
			AddHus1_scensprite2.Angle = 0;
			AddHus1_scensprite2.UpdateShape();
			AddHus1_scensprite2.Render();

			
			if (t*3 < 0.5*duration){
				AddHus1_creds1.UpdateShape();
				AddHus1_creds1.Render();		
			}
			else{
				AddHus1_creds2.UpdateShape();
				AddHus1_creds2.Render();		
			}
				
			if( f2.EvalF(t)  )
			{
				g.FadeUp( f2.EvalF(t) );
			}
	
				
			g.End();
			g.Present();
		}
	}
}", null, engine);
// Declares AddTun1: a glow pass, then a main pass, each frame. The glow scene renders into rt1.
// BlurX writes rt1 into rt2 and BlurY writes the result back into rt1, so AddTun1_glow, which
// samples rt1, holds the blurred copy when it is added over the main scene. In JScript 2 /128 is
// 0.015625, so the glow sits at 0.484375 on both axes. f is a single tap at part beat 0, and
// FadeUp runs only while its value is above zero.
AddTun1Script = FunctionDeclaration.JScriptFunctionDeclaration(typeof(SceneScript).TypeHandle, @"AddTun1", @"AddTun1", new string[]{"startbpm","duration"}, new Microsoft.JScript.JSLocalField[]{new Microsoft.JScript.JSLocalField("startbpm", typeof(Object).TypeHandle, 0),new Microsoft.JScript.JSLocalField("duration", typeof(Object).TypeHandle, 1),new Microsoft.JScript.JSLocalField("f", typeof(TapFunction).TypeHandle, 2),new Microsoft.JScript.JSLocalField("t", typeof(Object).TypeHandle, 3)}, false, false, @"function AddTun1( startbpm, duration )
{
	if( g.Running )
	{
		var f = new TapFunction( 0, 1, 1 );
		while( s.GetTimeInBpms() < (duration+startbpm) && g.Running )
		{
			var t = s.GetTimeInBpms() - startbpm;
			
			g.Begin(AddTun1_rt1);
		
		
			g.ClearRenderTarget(0,0,0);
			AddTun1_sceneglow.Update(t);
			AddTun1_sceneglow.Render();
			g.End();
			
			//g.BlurX( AddTun1_rt1, AddTun1_rt2, AddTun1_glow, AddTun1_glow2, 3, 0.008, 1.21);
			//g.BlurY( AddTun1_rt2, AddTun1_rt1, AddTun1_glow2, AddTun1_glow, 3, 0.008, 1.21 );
			
			g.BlurX( AddTun1_rt1, AddTun1_rt2, AddTun1_glow, AddTun1_glow2, 3, 0.005, 1.11);
			g.BlurY( AddTun1_rt2, AddTun1_rt1, AddTun1_glow2, AddTun1_glow, 3, 0.005, 1.11 );
			
			
			g.Begin();
			
			//g.ClearRenderTarget(Color.FromArgb(40,40,64));
			g.ClearRenderTarget(0,0,0);
			AddTun1_scene.Update(t);
			AddTun1_scene.Render();	
			AddTun1_scene.ActivateCamera(t);	
			
			//g.FadeDown(0.4);
			

			AddTun1_glow.XPos= 0.5 - 2 /128;
			AddTun1_glow.YPos= 0.5 - 2 /128;
			AddTun1_glow.Intensity= 1;
			AddTun1_glow.UpdateShape();
			AddTun1_glow.Render();
			
			
			if( f.EvalF(t) > 0 )
				g.FadeUp( f.EvalF(t) );
		
			g.End();
			g.Present();
		}
	}
}", null, engine);
// Declares Array1. t is five times the seconds since entry, and t3 is the part beat. t2 drives the
// scene, the object array and the particles. It passes through five stages with bases 72, 127,
// 205, 422 and 835.5 and rates 0.3, 0.55, 0.45, 1 and 0.25 per unit of t/2. c lets ttemp capture
// t/2 once, on entry to a stage, so each stage starts at its base; stage 1 reaches 75 at t=20. A
// stage also ends when f3 at t3 equals 1, 4, 6 or 7, which forces t2 onto its bound, and the next
// if then runs in the same frame. Because var is function-scoped in JScript, ferg keeps its colour
// between frames.
Array1Script = FunctionDeclaration.JScriptFunctionDeclaration(typeof(SceneScript).TypeHandle, @"Array1", @"Array1", new string[]{"startbpm","duration"}, new Microsoft.JScript.JSLocalField[]{new Microsoft.JScript.JSLocalField("startbpm", typeof(Object).TypeHandle, 0),new Microsoft.JScript.JSLocalField("duration", typeof(Object).TypeHandle, 1),new Microsoft.JScript.JSLocalField("t2", typeof(Object).TypeHandle, 2),new Microsoft.JScript.JSLocalField("c", typeof(double).TypeHandle, 3),new Microsoft.JScript.JSLocalField("ttemp", typeof(Object).TypeHandle, 4),new Microsoft.JScript.JSLocalField("starttid", typeof(Object).TypeHandle, 5),new Microsoft.JScript.JSLocalField("f", typeof(CompositeFunction).TypeHandle, 6),new Microsoft.JScript.JSLocalField("f2", typeof(CompositeFunction).TypeHandle, 7),new Microsoft.JScript.JSLocalField("f3", typeof(CompositeFunction).TypeHandle, 8),new Microsoft.JScript.JSLocalField("t3", typeof(Object).TypeHandle, 9),new Microsoft.JScript.JSLocalField("t", typeof(Object).TypeHandle, 10),new Microsoft.JScript.JSLocalField("ferg", typeof(Object).TypeHandle, 11)}, false, false, @"function Array1( startbpm, duration )
{
	var t2=0;
	var c = 0;
	if( g.Running )
	{
		var ttemp=0;
		var starttid = s.GetTimeInSeconds();

		var f = new CompositeFunction();
		f.Functions.Add( new BoxFunction( 4*4*1, 1000, 1 ) );
		f.Functions.Add( new BoxFunction( 4*4*2, 1000, 1 ) );
		f.Functions.Add( new BoxFunction( 4*4*3, 1000, 1 ) );
		f.Functions.Add( new BoxFunction( 4*4*4, 1000, 1 ) );
		f.Functions.Add( new BoxFunction( 4*4*5, 1000, 1 ) );
		f.Functions.Add( new BoxFunction( 4*4*6, 1000, 1 ) );
		f.Functions.Add( new BoxFunction( 4*4*7, 1000, 1 ) );
		f.Functions.Add( new BoxFunction( 4*4*8, 1000, 1 ) );

		var f2 = new CompositeFunction( 0, 1 );
		f2.Functions.Add( new TapFunction( 2*4*0, 1, 1 ) );
		f2.Functions.Add( new TapFunction( 2*4*1, 1, 1 ) );
		f2.Functions.Add( new TapFunction( 2*4*2, 1, 1 ) );
		f2.Functions.Add( new TapFunction( 2*4*3, 1, 1 ) );
		f2.Functions.Add( new TapFunction( 2*4*4, 1, 1 ) );
		f2.Functions.Add( new TapFunction( 2*4*5, 1, 1 ) );
		f2.Functions.Add( new TapFunction( 2*4*6, 1, 1 ) );
		f2.Functions.Add( new TapFunction( 2*4*7, 1, 1 ) );

		var f3 = new CompositeFunction();
		/*f3.Functions.Add( new BoxFunction( 4*4*1, 1000, 1 ) );
		f3.Functions.Add( new BoxFunction( 4*4*2, 1000, 1 ) );
		f3.Functions.Add( new BoxFunction( 4*4*3, 1000, 1 ) );
		f3.Functions.Add( new BoxFunction( 4*4*4, 1000, 1 ) );
		f3.Functions.Add( new BoxFunction( 4*4*5, 1000, 1 ) );
		f3.Functions.Add( new BoxFunction( 4*4*6, 1000, 1 ) );
		f3.Functions.Add( new BoxFunction( 4*4*7, 1000, 1 ) );
		f3.Functions.Add( new BoxFunction( 4*4*8, 1000, 1 ) );
*/
//		f3.Functions.Add( new BoxFunction( 2*4*0, 1000, 1 ) );
		f3.Functions.Add( new BoxFunction( 2*4*1, 1000, 1 ) );
		f3.Functions.Add( new BoxFunction( 2*4*2, 1000, 1 ) );
		f3.Functions.Add( new BoxFunction( 2*4*3, 1000, 1 ) );
		f3.Functions.Add( new BoxFunction( 2*4*4, 1000, 1 ) );
		f3.Functions.Add( new BoxFunction( 2*4*5, 1000, 1 ) );
		f3.Functions.Add( new BoxFunction( 2*4*6, 1000, 1 ) );
		f3.Functions.Add( new BoxFunction( 2*4*7, 1000, 1 ) );



		while( s.GetTimeInBpms() < (duration+startbpm) && g.Running )
		{
			var t3 = s.GetTimeInBpms() - startbpm;



			var t = (s.GetTimeInSeconds()-starttid)*5;
		
		
			if( t2 < 75){
			var ferg = System.Drawing.Color.FromArgb(17,13,23);
				if (c==0) 
					var ttemp = s.GetTimeInSeconds();
				var t2 = (t/2.0)*0.3+72;
				c=1;
				if (f3.EvalF(t3)==1)
					t2=75;
				Array1_oa.Start.ScaleX = 0.6;
				Array1_oa.Start.ScaleY = 0.20;
				Array1_oa.Start.ScaleZ = 0.2;
			}
			if(t2 >= 75 && t2 < 143){
			var ferg = System.Drawing.Color.FromArgb(2,18,23);
				if (c==1)
					var ttemp = (t/2.0);
				var t2 = ((t/2.0)-ttemp)*0.55+127 ;
				c=2;
				if (f3.EvalF(t3)==4)
					t2=143;
				Array1_oa.Start.ScaleX = 1.8;
				Array1_oa.Start.ScaleY = 0.05;
				Array1_oa.Start.ScaleZ = 0.2;
			}
			if(t2 >= 143 && t2 < 213.8){
			var ferg = System.Drawing.Color.FromArgb(3,22,15);
				if (c==2)
					var ttemp = (t/2.0);
				var t2 = ((t/2.0)-ttemp)*0.45+205;
				//System.Console.WriteLine( t + ""tre! "" +t2);
				c=3;
				if (f3.EvalF(t3)==6)
					t2=213.8;
				Array1_oa.Start.ScaleX = 0.5;
				Array1_oa.Start.ScaleY = 0.15;
				Array1_oa.Start.ScaleZ = 0.2;
			}
			if(t2 >= 213.8 && t2 < 448){
			var ferg = System.Drawing.Color.FromArgb(17,13,23);
				if (c==3)
					var ttemp = (t/2.0);
				var t2 = ((t/2.0)-ttemp)*1+422;
				//System.Console.WriteLine( t +"" fyra! "" +t2);
				c=4;
				if (f3.EvalF(t3)==7)
					t2=448;
				Array1_oa.Start.ScaleX = 0.3;
				Array1_oa.Start.ScaleY = 0.30;
				Array1_oa.Start.ScaleZ = 0.2;
			
			}
			if(t2 >= 448 && t2 < 842){
			var ferg = System.Drawing.Color.FromArgb(23,10,7);
				if (c==4)
					var ttemp = (t/2.0);
				var t2 = ((t/2.0)-ttemp)*0.25+835.5;
				c=5;
				//if (f3.EvalF(t3)==6)
				//	t2=448;
			
				Array1_oa.Start.ScaleX = 2.0;
				Array1_oa.Start.ScaleY = 0.40;
				Array1_oa.Start.ScaleZ = 0.2;
			
			
			
			}		
			if(t2 > 842 && t2 < 8400000002){
				var t2 = (t/2.0)*6+830;
			}		
		
		
			g.Begin();
			//g.ClearRenderTarget(4,22,29);
			//g.ClearRenderTarget(0,0,0);
			g.ClearRenderTarget(ferg);
			Array1_scene.Update( t2*0.9 );
		//	scene.Render();
			Array1_scene.ActivateCamera( t2*0.9 );
			Array1_oa.FormX.PreRotZ = 0.2*t2;
			Array1_oa.FormY.PreRotZ = 0.2*t2;
			Array1_oa.FormX.PreRotY = 0.19*t2;
			Array1_oa.FormY.PreRotY = 0.18*t2;
			Array1_oa.FormX.PreRotX = 0.16*t2;
			Array1_oa.FormY.PreRotX = 0.15*t2;
			Array1_oa.FormX.TransX = 0.002*t2;
			Array1_oa.FormY.TransX = 0.012*t2;
			Array1_oa.Update();
			Array1_oa.Render( t2 );

//			Array1_scene.ActivateCamera( t2*0.9 );
			Array1_ps3.Update(t2*0.9);
			Array1_ps3.Render(t2*0.9);
			Array1_ps4.Update(t2*0.9);
			Array1_ps4.Render(t2*0.9);


			//g.FadeUp(0.05);
			

			if( f2.EvalF(t3) > 0 )
				g.FadeUp( f2.EvalF(t3) );


//			ShowInfo(t2, f3.EvalF(t3));

			g.End();
			g.Present();
		



/*
			//var t = (s.GetTimeInSeconds() - starttid)/20;

			//72 -> 75 i 1.25
			//127 -> 143 i 0.7
			//205 -> 213.8 i 0.5
			//422 -> 448 i 0.9
			//835.5 -> 842 i 0.4
*/
/*
			var time = 0;

			var tid = s.GetTimeInSeconds();

			if( f.EvalF( t ) == 0 )
			{
				var a = (t-4*4*1)/16.0;
				tid = (1-a)*0 + a*(75-72);
			}
			else if( f.EvalF( t ) == 1 )
			{
				var a = (t-4*4*2)/16.0;
				tid = (1-a)*(75-72) + a*(143-127+(75-72));
			}
			else if( f.EvalF( t ) == 2 )
			{
				var a = (t-4*4*3)/16.0;
				tid = (1-a)*(143-127+75-72) + a*(213.8-205+(143-127+75-72));
			}
			else if( f.EvalF( t ) == 3 )
			{
				var a = (t-4*4*4)/16.0;
				tid = (1-a)*422 + a*448;
			}
			else if( f.EvalF( t ) == 4 )
			{
				var a = (t-4*4*5)/16.0;
				tid = (1-a)*835.5 + a*842;
			}
		//	time = time/2;
*/
			/*var tid = (s.GetTimeInSeconds() - starttid)*0.6;
			
			if( t2 < 75)
			{
				if (c==0) 
					ttemp = tid;
				var t2 = tid*1.25+72;
				c=1;
			}
			if(t2 >= 75 && t2 < 143)
			{
				if (c==1)
					ttemp = tid;
				var t2 = (tid-ttemp)*0.7+127;
				c=2;
			}
			if(t2 >= 143 && t2 < 213.8)
			{
				if (c==2)
					ttemp = tid;
				var t2 = (tid-ttemp)*0.5+205;
			//System.Console.WriteLine( t + ""tre! "" +t2);
				c=3;
			}
			if(t2 >= 213.8 && t2 < 448)
			{
				if (c==3)
					ttemp = tid;
				var t2 = (tid-ttemp)*0.9+422;
			//System.Console.WriteLine( t +"" fyra! "" +t2);
				c=4;
			}
			if(t2 >= 448 && t2 < 842)
			{
				if (c==4)
					ttemp = tid;
				var t2 = (tid-ttemp)*0.4+835.5;
				c=5;
			}		
			if(t2 > 842 && t2 < 8400000002)
			{
				var t2 = tid*6+830;
			}		
			
			
			g.Begin();
			g.ClearRenderTarget();
			Array1_scene.Update( t2*0.9 );
		//	scene.Render();
			Array1_scene.ActivateCamera( t2*0.9 );
			Array1_oa.FormX.PreRotZ = 1.2*t2;
			Array1_oa.FormY.PreRotZ = 1.2*t2;
			Array1_oa.FormX.PreRotY = 1.19*t2;
			Array1_oa.FormY.PreRotY = 1.18*t2;
			Array1_oa.FormX.PreRotX = 1.16*t2;
			Array1_oa.FormY.PreRotX = 1.15*t2;
			Array1_oa.FormX.TransX = 0.002*t2;
			Array1_oa.FormY.TransX = 0.012*t2;
*/
/*			Array1_oa.FormX.PreRotZ = 1.2*time;
			Array1_oa.FormY.PreRotZ = 1.2*time;
			Array1_oa.FormX.PreRotY = 1.19*time;
			Array1_oa.FormY.PreRotY = 1.18*time;
			Array1_oa.FormX.PreRotX = 1.16*time;
			Array1_oa.FormY.PreRotX = 1.15*time;
			Array1_oa.FormX.TransX = 0.002*time;
			Array1_oa.FormY.TransX = 0.012*time;
			Array1_oa.Update();
			Array1_oa.Render( t2 );
			
			Array1_scene.ActivateCamera( t2*0.9 );
			Array1_ps3.Update(t2*0.9);
			Array1_ps3.Render(t2*0.9);
			Array1_ps4.Update(t2*0.9);
			Array1_ps4.Render(t2*0.9);
			
			g.Contrast=0.55;
			g.Brightness=0.55;
			g.UpdateGamma();
			ShowInfo(tid, t2);
			
			g.End();
			g.Present();
*/






		}
	}
}", null, engine);
// Declares HolObj1. t is part beats times 0.4. ps and ps2 take t/q with q 0.75, so they run at 4/3
// of that rate. The glow scene renders into rt1, BlurX and BlurY carry it to rt2 and back, and
// HolObj1_glow, which samples rt1, is added over the main scene and the particles. The fade test
// divides t by 0.4 to get beats back: with 64 beats, part beat 62 (t 24.8) gives FadeDown(0.5).
// Nothing is registered in g.UpdateList here, so every particle system advances only through the
// Update calls inside the loop.
HolObj1Script = FunctionDeclaration.JScriptFunctionDeclaration(typeof(SceneScript).TypeHandle, @"HolObj1", @"HolObj1", new string[]{"startbpm","duration"}, new Microsoft.JScript.JSLocalField[]{new Microsoft.JScript.JSLocalField("startbpm", typeof(Object).TypeHandle, 0),new Microsoft.JScript.JSLocalField("duration", typeof(Object).TypeHandle, 1),new Microsoft.JScript.JSLocalField("t", typeof(Object).TypeHandle, 2),new Microsoft.JScript.JSLocalField("q", typeof(double).TypeHandle, 3)}, false, false, @"function HolObj1( startbpm, duration )
{
	if( g.Running )
	{
		
	/*	var HolObj1_lfo = new LFO( LFOMode.Sine, 10, 0, 0.9, 0 );

	for( i = 0; i < HolObj1_count; i++ )
	{
		HolObj1_systems[i].Sync = s;
		HolObj1_systems[i].UpdateStep = 1/15.0;
		HolObj1_systems[i].Enable = true;
		g.UpdateList.Add( HolObj1_systems[i] );
	}
	g.UpdateRate = 30;
*/
		
		while( s.GetTimeInBpms() < (duration+startbpm) && g.Running )
		{
			var t = (s.GetTimeInBpms() - startbpm)*0.4;
			
			var q=0.75;
			
			g.Begin(HolObj1_rt1);
			g.ClearRenderTarget(0,0,0);

			HolObj1_sceneglow.Update(t);
			HolObj1_sceneglow.Render();	

			//ps.Update(t/2);
			//HolObj1_ps.Render(t);
			//ps2.Update(t/2);
			//HolObj1_ps2.Render(t);
			
	/*				for( i = 0; i < HolObj1_count; i++ )
			{
				HolObj1_systems[i].Render( t );
			}
	*/	
			g.End();
			
			g.BlurX( HolObj1_rt1, HolObj1_rt2, HolObj1_glow, HolObj1_glow2, 3, 0.005, 0.99);
			g.BlurY( HolObj1_rt2, HolObj1_rt1, HolObj1_glow2, HolObj1_glow, 3, 0.005, 0.99 );
			
			g.Begin();
			
			//g.Brightness= 0.75+0.20*Math.cos(t*12);
			//g.UpdateGamma();
			//g.ClearRenderTarget(0,0,0);
			g.ClearRenderTarget(31,36,44);

			HolObj1_scene.Update(t);
			HolObj1_scene.Render();	
			HolObj1_scene.ActivateCamera(t);	


			
//			HolObj1_flock.Agility = HolObj1_lfo.Value( t );

//			for( i = 0; i < HolObj1_count; i++ )
//			{
//				HolObj1_systems[i].Update( t );
//			}
/*			for( i = 0; i < HolObj1_count; i++ )
			{
				HolObj1_systems[i].Render( t );
			}

*/
			HolObj1_ps3.Update(t);
			HolObj1_ps3.Render(t);
			HolObj1_ps4.Update(t);
			HolObj1_ps4.Render(t);
			
			HolObj1_ps.Update(t/q);
			HolObj1_ps.Render(t/q);
			HolObj1_ps2.Update(t/q);
			HolObj1_ps2.Render(t/q);
	//- glow:
			HolObj1_glow.XPos= 0.5 - 2 /128;
			HolObj1_glow.YPos= 0.5 - 2 /128;
			HolObj1_glow.Intensity= 1;
			HolObj1_glow.UpdateShape();
			//Graphics.D3D_Device.SamplerState[0].MagFilter = Filter.Point;
			//glow.Filter = SpriteFilter.Point;
			HolObj1_glow.Render();

			if( t/0.4 > (duration-4) )
			{
				g.FadeDown( (t/0.4-duration+4)/4.0 );
			}


			g.End();
			g.Present();
		}
	}
}", null, engine);
// Declares Spike1, the glow-then-main structure run at half rate: every scene and particle call
// takes t*0.5. BlurX and BlurY carry rt1 into rt2 and back, so Spike1_glow, which samples rt1,
// draws the blurred glow scene over the main pass. During the first part beat, FadeUp(1-t) eases
// out: t=0.25 gives 0.75, and at t=1 the call stops.
Spike1Script = FunctionDeclaration.JScriptFunctionDeclaration(typeof(SceneScript).TypeHandle, @"Spike1", @"Spike1", new string[]{"startbpm","duration"}, new Microsoft.JScript.JSLocalField[]{new Microsoft.JScript.JSLocalField("startbpm", typeof(Object).TypeHandle, 0),new Microsoft.JScript.JSLocalField("duration", typeof(Object).TypeHandle, 1),new Microsoft.JScript.JSLocalField("t", typeof(Object).TypeHandle, 2)}, false, false, @"function Spike1( startbpm, duration )
{
	if( g.Running )
	{
		while( s.GetTimeInBpms() < (duration+startbpm) && g.Running )
		{
			var t = s.GetTimeInBpms() - startbpm;
			
			
			g.Begin(Spike1_rt1);
			g.ClearRenderTarget(0,0,0);
			Spike1_sceneglow.Update(t*0.5);
			Spike1_sceneglow.Render();
			g.End();
			
			g.BlurX( Spike1_rt1, Spike1_rt2, Spike1_glow, Spike1_glow2, 3, 0.008, 1.21);
			g.BlurY( Spike1_rt2, Spike1_rt1, Spike1_glow2, Spike1_glow, 3, 0.008, 1.21 );
			
			g.Begin();
			
			g.ClearRenderTarget(0,0,0);
			Spike1_scene.Update(t*0.5);
			Spike1_scene.Render();	
			Spike1_scene.ActivateCamera(t*0.5);	

			Spike1_ps3.Update(t*0.5);
			Spike1_ps3.Render(t*0.5);
			Spike1_ps4.Update(t*0.5);
			Spike1_ps4.Render(t*0.5);
			
	//- glow:
			Spike1_glow.XPos= 0.5 - 2 /128;
			Spike1_glow.YPos= 0.5 - 2 /128;
			Spike1_glow.Intensity= 1;
			Spike1_glow.UpdateShape();
			//Graphics.D3D_Device.SamplerState[0].MagFilter = Filter.Point;
			//glow.Filter = SpriteFilter.Point;
			Spike1_glow.Render();
		
			if( t<1 )
				g.FadeUp( 1-t );
			
			g.End();
			g.Present();

			
		}
	}
}", null, engine);
// Declares Tent1. The sixteen tentacle systems are updated and then rendered into rt1 at full beat
// rate. The rt1 sprites and the multiply gradient go into srcrt, which is blurred out to resrt and
// back and drawn as glow1. The blur width and strength pulse: gamf repeats every 4 beats through
// t%4 and f3 every 16 beats through t%16, and when both are 0 the values are 0.005 and 1.61. The
// logo branches match f2 to 1 through 5, with boxes beginning at 48.5, 49.25, 50, 50.75 and 51.5.
// The first 4 beats fade in (t=2 gives 0.5) and the last 4 fade out.
Tent1Script = FunctionDeclaration.JScriptFunctionDeclaration(typeof(SceneScript).TypeHandle, @"Tent1", @"Tent1", new string[]{"startbpm","duration"}, new Microsoft.JScript.JSLocalField[]{new Microsoft.JScript.JSLocalField("startbpm", typeof(Object).TypeHandle, 0),new Microsoft.JScript.JSLocalField("duration", typeof(Object).TypeHandle, 1),new Microsoft.JScript.JSLocalField("f2", typeof(CompositeFunction).TypeHandle, 2),new Microsoft.JScript.JSLocalField("f3", typeof(CompositeFunction).TypeHandle, 3),new Microsoft.JScript.JSLocalField("gamf", typeof(CompositeFunction).TypeHandle, 4),new Microsoft.JScript.JSLocalField("t", typeof(Object).TypeHandle, 5)}, false, false, @"function Tent1( startbpm, duration )
{
	if( g.Running )
	{
		var f2 = new CompositeFunction();
		f2.Functions.Add( new BoxFunction( 12*4 + 0.5, 1000, 1 ) );
		f2.Functions.Add( new BoxFunction( 12*4 + 0.5 + 1*3.0/4, 1000, 1 ) );
		f2.Functions.Add( new BoxFunction( 12*4 + 0.5 + 2*3.0/4, 1000, 1 ) );
		f2.Functions.Add( new BoxFunction( 12*4 + 0.5 + 3*3.0/4, 1000, 1 ) );
		f2.Functions.Add( new BoxFunction( 12*4 + 0.5 + 4*3.0/4, 1000, 1 ) );

		var f3 = new CompositeFunction();
		f3.Functions.Add( new TapFunction( 0*4+0.5, 	   1, 0.5 ) );
		f3.Functions.Add( new TapFunction( 0*4+0.5+1*3.0/4, 1, 0.5 ) );
		f3.Functions.Add( new TapFunction( 0*4+0.5+2*3.0/4, 1, 0.5 ) );
		f3.Functions.Add( new TapFunction( 0*4+0.5+3*3.0/4, 1, 0.5 ) );
		f3.Functions.Add( new TapFunction( 0*4+0.5+4*3.0/4, 1, 0.5 ) );

		var gamf = new CompositeFunction();
		gamf.Functions.Add( new TapFunction( 0, 0.2, 0.2 ));
		gamf.Functions.Add( new TapFunction( 0.25, 0.2, 0.2 ));
		gamf.Functions.Add( new TapFunction( 1, 0.2, 0.2 ));
		gamf.Functions.Add( new TapFunction( 1.5, 0.2, 0.2 ));
		gamf.Functions.Add( new TapFunction( 2.25, 0.2, 0.2 ));
		gamf.Functions.Add( new TapFunction( 2.75, 0.2, 0.2 ));
		gamf.Functions.Add( new TapFunction( 3.25, 0.2, 0.2 ));
		gamf.Functions.Add( new TapFunction( 3.5, 0.2, 0.2 ));

		while( s.GetTimeInBpms() < (duration+startbpm) && g.Running )
		{
			var t = (s.GetTimeInBpms() - startbpm);
			
			
			g.Begin(Tent1_rt1);
			g.ClearRenderTarget();
			Tent1_scene.Update( t );
			Tent1_scene.ActivateCamera( t );

			for( i = 0; i < Tent1_count; i++ )
			{
				Tent1_systems[i].Update( t );
			}
			for( i = 0; i < Tent1_count; i++ )
			{
				Tent1_systems[i].Render( t );
			}
			g.End();
			
			
			
			g.Begin(Tent1_srcrt);
			g.ClearRenderTarget();
			Tent1_sprite1.UpdateShape();
			Tent1_sprite2.UpdateShape();
			Tent1_sprite1.Render();
			Tent1_sprite2.Render();
			Tent1_gradient.UpdateShape();
			Tent1_gradient.Render();
			g.End();

			g.BlurX( Tent1_srcrt, Tent1_resrt, Tent1_glow1, Tent1_glow2, 3, 0.005 + gamf.EvalF( t%4 )*0.005 + f3.EvalF( t%16 )*0.006, 1.61 + gamf.EvalF( t%4 ) + f3.EvalF( t%16 )*0.6 );
			g.BlurY( Tent1_resrt, Tent1_srcrt, Tent1_glow2, Tent1_glow1, 3, 0.005 + gamf.EvalF( t%4 )*0.005 + f3.EvalF( t%16 )*0.006, 1.61 + gamf.EvalF( t%4 ) + f3.EvalF( t%16 )*0.6 );
			
			g.Begin();
			g.ClearRenderTarget(15,9,1);

			Tent1_sprite1.UpdateShape();
			Tent1_sprite2.UpdateShape();
			Tent1_sprite1.Render();
			Tent1_sprite2.Render();
			
			Tent1_glow1.XPos = 0.5 - 2 / 64;
			Tent1_glow1.YPos = 0.5 - 2 / 64;
			Tent1_glow1.Intensity = 1;
			Tent1_glow1.UpdateShape();
			Tent1_glow1.Render();
			
			/*Tent1_glow1.XPos = 0.16;
			Tent1_glow1.YPos = 0.6;
			Tent1_glow1.Width = 3;
			Tent1_glow1.Height = 3;
			Tent1_glow1.Intensity = 0.3;
			Tent1_glow1.UpdateShape();
			Tent1_glow1.Render();
*/

			if( f2.EvalF( t ) == 1 )
			{
				Tent1_logo.XPos = ((1/640.0*512)/512*116)/2;
				Tent1_logo.YPos = 0.75;
				Tent1_logo.TU1 = 0.0;
				Tent1_logo.TV1 = 0.0;
				Tent1_logo.TU2 = ((1/640.0*512)/512*116)*1/0.8;
				Tent1_logo.TV2 = 1.0;
				Tent1_logo.Width = (1/640.0*512)/512*116;
				Tent1_logo.Height =1/480.0*512;
				Tent1_logo.UpdateShape();
				Tent1_logo.BlendMode = SpriteBlend.Add;
				Tent1_logo.Render();
			}

			

			if( f2.EvalF( t ) == 2 )
			{
				Tent1_logo.XPos = ((1/640.0*512)/512*206)/2;
				Tent1_logo.YPos = 0.75;
				Tent1_logo.TU1 = 0.0;
				Tent1_logo.TV1 = 0.0;
				Tent1_logo.TU2 = ((1/640.0*512)/512*206)*1/0.8;
				Tent1_logo.TV2 = 1.0;
				Tent1_logo.Width = (1/640.0*512)/512*206;
				Tent1_logo.Height =1/480.0*512;
				Tent1_logo.UpdateShape();
				Tent1_logo.BlendMode = SpriteBlend.Add;
				Tent1_logo.Render();
			}

						if( f2.EvalF( t ) == 3 )
			{
				Tent1_logo.XPos = ((1/640.0*512)/512*296)/2;
				Tent1_logo.YPos = 0.75;
				Tent1_logo.TU1 = 0.0;
				Tent1_logo.TV1 = 0.0;
				Tent1_logo.TU2 = ((1/640.0*512)/512*296)*1/0.8;
				Tent1_logo.TV2 = 1.0;
				Tent1_logo.Width = (1/640.0*512)/512*296;
				Tent1_logo.Height =1/480.0*512;
				Tent1_logo.UpdateShape();
				Tent1_logo.BlendMode = SpriteBlend.Add;
				Tent1_logo.Render();
			}

			if( f2.EvalF( t ) == 4 )
			{
				Tent1_logo.XPos = ((1/640.0*512)/512*394)/2;
				Tent1_logo.YPos = 0.75;
				Tent1_logo.TU1 = 0.0;
				Tent1_logo.TV1 = 0.0;
				Tent1_logo.TU2 = ((1/640.0*512)/512*394)*1/0.8;
				Tent1_logo.TV2 = 1.0;
				Tent1_logo.Width = (1/640.0*512)/512*394;
				Tent1_logo.Height =1/480.0*512;
				Tent1_logo.UpdateShape();
				Tent1_logo.BlendMode = SpriteBlend.Add;
				Tent1_logo.Render();
			}

			if( f2.EvalF( t ) == 5 )
			{
				Tent1_logo.XPos = ((1/640.0*512)/512*512)/2;
				Tent1_logo.YPos = 0.75;
				Tent1_logo.TU1 = 0.0;
				Tent1_logo.TV1 = 0.0;
				Tent1_logo.TU2 = ((1/640.0*512)/512*512)*1/0.8;
				Tent1_logo.TV2 = 1.0;
				Tent1_logo.Width = (1/640.0*512)/512*512;
				Tent1_logo.Height =1/480.0*512;
				Tent1_logo.UpdateShape();
				Tent1_logo.BlendMode = SpriteBlend.Add;
				Tent1_logo.Render();
			}

			
			
/*			
				Part1_logo.XPos = ((1/640.0*512)/512*132)/2;
				Part1_logo.YPos = 0.75;
				Part1_logo.TU1 = 0.0;
				Part1_logo.TV1 = 0.0;
				Part1_logo.TU2 = ((1/640.0*512)/512*132)*1/0.8;
				Part1_logo.TV2 = 1.0;
				Part1_logo.Width = (1/640.0*512)/512*132;
				Part1_logo.Height =1/480.0*512;
				Part1_logo.UpdateShape();
				Part1_logo.BlendMode = SpriteBlend.Add;
				Part1_logo.Intensity = f3.EvalF(t);
*/
			
			
			
			
			
			
			
			
			if( t < 4 )
			{
				g.FadeDown( 1-t/4.0 );
			}
			if( t > (duration-4) )
			{
				g.FadeDown( (t-duration+4)/4.0 );
			}


			g.End();
			g.Present();
		}
	}
}", null, engine);
// Declares Meta1. Meta1_ps gets the clock and a 1/15 step and is added to g.UpdateList while
// g.UpdateRate is 60. After the loop it is disabled and removed, and the rate is set back to 30.
// Each frame the marching-cubes grid takes the cluster's sprites, advances by 0.1 and renders into
// rt1 together with the scene. Once BlurX and BlurY have returned the blur to rt1, the scene and
// the grid render again on screen, and Meta1_glow, which samples rt1, is added on top. FadeUp(1-t)
// covers the first beat, and frames counts each presented frame.
Meta1Script = FunctionDeclaration.JScriptFunctionDeclaration(typeof(SceneScript).TypeHandle, @"Meta1", @"Meta1", new string[]{"startbpm","duration"}, new Microsoft.JScript.JSLocalField[]{new Microsoft.JScript.JSLocalField("startbpm", typeof(Object).TypeHandle, 0),new Microsoft.JScript.JSLocalField("duration", typeof(Object).TypeHandle, 1),new Microsoft.JScript.JSLocalField("starttid", typeof(Object).TypeHandle, 2),new Microsoft.JScript.JSLocalField("frames", typeof(double).TypeHandle, 3),new Microsoft.JScript.JSLocalField("t", typeof(Object).TypeHandle, 4)}, false, false, @"function Meta1( startbpm, duration )
{
	if( g.Running )
	{
	
		Meta1_ps.Sync = s;
		g.UpdateList.Add( Meta1_ps );
		g.UpdateRate = 60;
		Meta1_ps.Enable = true;
		Meta1_ps.UpdateStep = 1.0/15;
		var starttid = s.GetTimeInSeconds();
		var frames = 0;


		while( s.GetTimeInBpms() < (duration+startbpm) && g.Running )
		{
			var t = s.GetTimeInBpms() - startbpm;
			
			g.Begin(Meta1_rt1);
			//Meta1_img1 = Meta1_img3;
			
			Meta1_scene.Update( t );
			Meta1_scene.Render();
			Meta1_scene.ActivateCamera( t );
			Meta1_meta.RenderSprites( Meta1_cluster );
			Meta1_meta.Update( 0.1 );
			Meta1_meta.Render(t);
			
			g.End();
			
			g.BlurX( Meta1_rt1, Meta1_rt2, Meta1_glow, Meta1_glow2, 3, 0.006, 1.21);
			g.BlurY( Meta1_rt2, Meta1_rt1, Meta1_glow2, Meta1_glow, 3, 0.006, 1.21 );
						
			g.Begin();
			//Meta1_img3 = Meta1_img1;
			g.ClearRenderTarget();
			
//			Meta1_scene.Update( t );
			Meta1_scene.Render();
//			Meta1_scene.ActivateCamera( t );
//			Meta1_meta.RenderSprites( Meta1_cluster );
//			Meta1_meta.Update( 0.1 );
			
			Meta1_meta.Render( t );
	//		Meta1_ps.Render( t );
			

			Meta1_glow.XPos= 0.5 - 2 /128;
			Meta1_glow.YPos= 0.5 - 2 /128;
			//Meta1_glow.Intensity= 0.5+0.4*Math.cos(t*4);			
			Meta1_glow.Intensity= 1;
			Meta1_glow.UpdateShape();
			Meta1_glow.Render();

			if( t<1 )
				g.FadeUp( 1-t );

//			ShowInfo((frames/(s.GetTimeInSeconds()-starttid)), t);
			g.End();
			g.Present();
			frames += 1;
		}
		Meta1_ps.Enable = false;
		g.UpdateList.Remove( Meta1_ps );
		g.UpdateRate = 30;
	}
}", null, engine);
// Declares Meta2. On every call it rebuilds Meta2_cluster as a 40-point hollow sphere and Meta2_ps
// over it, adds the attractor, registers the system and clears the grid, so each call starts from
// a fresh state. starttid is the beat at entry and t2 the quarter-beats since then. Attractor
// Strength is -0.2*(0.4-t2): -0.08 at entry and 0.02 two beats later. t counts from startbpm,
// which all sixteen calls share, so f's taps at 0, 2, ..., 30 land on each call's first beat.
// After the loop the system is disabled and removed.
Meta2Script = FunctionDeclaration.JScriptFunctionDeclaration(typeof(SceneScript).TypeHandle, @"Meta2", @"Meta2", new string[]{"startbpm","duration"}, new Microsoft.JScript.JSLocalField[]{new Microsoft.JScript.JSLocalField("startbpm", typeof(Object).TypeHandle, 0),new Microsoft.JScript.JSLocalField("duration", typeof(Object).TypeHandle, 1),new Microsoft.JScript.JSLocalField("f", typeof(CompositeFunction).TypeHandle, 2),new Microsoft.JScript.JSLocalField("i", typeof(double).TypeHandle, 3),new Microsoft.JScript.JSLocalField("starttid", typeof(Object).TypeHandle, 4),new Microsoft.JScript.JSLocalField("t", typeof(Object).TypeHandle, 5),new Microsoft.JScript.JSLocalField("t2", typeof(Object).TypeHandle, 6)}, false, false, @"function Meta2( startbpm, duration )
{
	if( g.Running )
	{
		var f = new CompositeFunction();
		for( var i = 0; i < 16; i++ )
			f.Functions.Add( new TapFunction( i*2, 0.8, 1 ) );
	
		
		Meta2_cluster = Cluster.RandomHollowSphere( Meta2_scene.GetNode( 0x10000001 ), 40, 0.1 );
		Meta2_ps = new ParticleSystem( Meta2_scene.GetNode( 0x10000001 ), Meta2_cluster, new EulerIntegrator(), Meta2_vis, 0, false );
		//Meta2_ps.AddAffector( Meta2_drag );
		//Meta2_ps.AddAffector( Meta2_noise );
		Meta2_ps.AddAffector( Meta2_attract );
		Meta2_ps.Sync = s;
		g.UpdateList.Add( Meta2_ps );
		g.UpdateRate = 60;
		Meta2_ps.UpdateStep = 1.0/36;
		Meta2_ps.Enable = true;
		Meta2_meta.ClearGrid();
		var starttid = s.GetTimeInBpms();

		while( s.GetTimeInBpms() < (duration+startbpm) && g.Running )
		{
			var t = s.GetTimeInBpms() - startbpm;

			//g.Contrast = 0.6;


//			Meta2_meta.SpriteSize += ( 0.2 - Meta2_meta.SpriteSize )*0.05;
			var t2 = (s.GetTimeInBpms()-starttid)/4.0;
			Meta2_attract.Strength = -0.2*(0.4-t2);



			g.Begin(Meta2_rt1);
			g.ClearRenderTarget();
			//Meta2_img1 = Meta2_img3;
			
			//Meta2_scene.Update( t*0.3 );
			//Meta2_scene.Render();
			Meta2_scene.ActivateCamera( t*0.3 );
			Meta2_meta.RenderSprites( Meta2_cluster );
			Meta2_meta.Update( 0.1 );
			Meta2_meta.Render(t);
			
			g.End();
		
			g.BlurX( Meta2_rt1, Meta2_rt2, Meta2_glow, Meta2_glow2, 3, 0.0099, 1.11);
			g.BlurY( Meta2_rt2, Meta2_rt1, Meta2_glow2, Meta2_glow, 3, 0.0099, 1.11 );
			
						
			g.Begin();
			g.ClearRenderTarget();
			
			Meta2_scene.Update( t*0.3 );
			Meta2_scene.Render();
			Meta2_scene.ActivateCamera( t*0.3 );
			Meta2_meta.RenderSprites( Meta2_cluster );
			//Meta2_meta.Update( 0.1 );
			Meta2_meta.Render( t );
	//		Meta2_ps.Render( t );


			Meta2_glow.XPos= 0.5 - 2 /128;
			Meta2_glow.YPos= 0.5 - 2 /128;
			//Meta2_glow.Intensity= 0.5+0.4*Math.cos(t*4);			
			Meta2_glow.Intensity= 1;
			Meta2_glow.UpdateShape();
			Meta2_glow.Render();



			if( f.EvalF(t) > 0 )
			{
				g.FadeUp( f.EvalF(t) );
			}

			g.End();
			g.Present();
		}
		Meta2_ps.Enable = false;
		g.UpdateList.Remove( Meta2_ps );

	}
}", null, engine);
// Declares Sten1. Each of the Sten1_count systems gets the clock, a 1/30 step and Enable, and is
// added to g.UpdateList with g.UpdateRate at 30. Inside the loop the systems are only rendered
// after the scene; their Update calls are commented out. The closing loop sits outside the
// g.Running test, so it disables and removes every system even when the part body is skipped. i is
// not declared with var, so the loops use a global variable of that name.
Sten1Script = FunctionDeclaration.JScriptFunctionDeclaration(typeof(SceneScript).TypeHandle, @"Sten1", @"Sten1", new string[]{"startbpm","duration"}, new Microsoft.JScript.JSLocalField[]{new Microsoft.JScript.JSLocalField("startbpm", typeof(Object).TypeHandle, 0),new Microsoft.JScript.JSLocalField("duration", typeof(Object).TypeHandle, 1),new Microsoft.JScript.JSLocalField("Sten1_lfo", typeof(LFO).TypeHandle, 2),new Microsoft.JScript.JSLocalField("t", typeof(Object).TypeHandle, 3)}, false, false, @"function Sten1( startbpm, duration )
{
	if( g.Running )
	{
	var Sten1_lfo = new LFO( LFOMode.Sine, 10, 0, 0.9, 0 );

	for( i = 0; i < Sten1_count; i++ )
	{
		Sten1_systems[i].Sync = s;
		Sten1_systems[i].UpdateStep = 1/30.0;
		Sten1_systems[i].Enable = true;
		g.UpdateList.Add( Sten1_systems[i] );
	}
	g.UpdateRate = 30;


	while( s.GetTimeInBpms() < (duration+startbpm) && g.Running )
		{
			var t = s.GetTimeInBpms() - startbpm;
		
			g.Begin();
			g.ClearRenderTarget();
			Sten1_scene.Update( t );
			Sten1_scene.Render();
			Sten1_scene.ActivateCamera( t );

//			Sten1_flock.Agility = Sten1_lfo.Value( t );

//			for( i = 0; i < Sten1_count; i++ )
//			{
//				Sten1_systems[i].Update( t );
//			}
			for( i = 0; i < Sten1_count; i++ )
			{
				Sten1_systems[i].Render( t );
			}
			g.End();
			g.Present();


	
			}
	
	}
	for( i = 0; i < Sten1_count; i++ )
	{
		Sten1_systems[i].Enable = false;
		g.UpdateList.Remove( Sten1_systems[i] );
	}

}", null, engine);
Obj1Script = FunctionDeclaration.JScriptFunctionDeclaration(typeof(SceneScript).TypeHandle, @"Obj1", @"Obj1", new string[]{"startbpm","duration"}, new Microsoft.JScript.JSLocalField[]{new Microsoft.JScript.JSLocalField("startbpm", typeof(Object).TypeHandle, 0),new Microsoft.JScript.JSLocalField("duration", typeof(Object).TypeHandle, 1),new Microsoft.JScript.JSLocalField("f", typeof(CompositeFunction).TypeHandle, 2),new Microsoft.JScript.JSLocalField("t", typeof(Object).TypeHandle, 3)}, false, false, @"function Obj1( startbpm, duration )
{
	if( g.Running )
	{
		var f = new CompositeFunction();
		f.Functions.Add( new TapFunction( 0.05, 0.9, 0.3 ) );

		while( s.GetTimeInBpms() < (duration+startbpm) && g.Running )
		{
			var t = (s.GetTimeInBpms() - startbpm)*0.2;

		
			g.Begin(Obj1_rt1);
			g.ClearRenderTarget(0,0,0);
			Obj1_sceneglow.Update(t);
			Obj1_sceneglow.Render();
			
			
			g.End();
			
			g.BlurX( Obj1_rt1, Obj1_rt2, Obj1_glow, Obj1_glow2, 3, 0.016, 1.21);
			g.BlurY( Obj1_rt2, Obj1_rt1, Obj1_glow2, Obj1_glow, 3, 0.016, 1.21 );
			
			g.Begin();
			g.ClearRenderTarget(0,0,0);
			Obj1_scene.Update(t);
			Obj1_scene.Render();	
			Obj1_scene.ActivateCamera(t);	

			Obj1_ps3.Update(t);
			Obj1_ps3.Render(t);
			Obj1_ps4.Update(t);
			Obj1_ps4.Render(t);
			
	//- Obj1_glow:
			Obj1_glow.XPos= 0.5 - 2 /128;
			Obj1_glow.YPos= 0.5 - 2 /128;
			Obj1_glow.Intensity= 1;
			Obj1_glow.UpdateShape();
			Obj1_glow.Render();
			
			if( f.EvalF( (t/0.2)%1 ) > 0 )
			{
				g.FadeUp( f.EvalF( (t/0.2)%1 ) );
			}
			g.End();
			g.Present();

		
			}
	
	}
}", null, engine);
		// Asset loading and every part call all run inside this try. A failure in any constructor
		// or part call therefore skips the rest of the schedule and goes to the catch. The
		// renderer thread is stopped after the try in either case.
		try
		{
			// The renderer is created at 1024 by 768 before any texture, scene or render target.
			// The part bodies draw through g and read the beat clock s; they do not use this field
			// or Timeline by name.
			Renderer = new Graphics(1024,768);
			// Timeline receives its tempo only at the end of setup and is started right after the
			// music.
			Timeline = new Scheduler();
			// Script-level globals. Inside each part, the duration parameter hides this duration
			// field, so the value 40 set here does not reach the part bodies.
			frames = 0;
			duration = 40;
			// ContentDir is set before any asset constructor runs, so every relative asset path
			// below is given while it is in place.
			FileSystem.FileSystem.ContentDir = @"demo.dat";
			// The player is created here but started only after all assets are loaded, so load
			// time does not eat into the music.
			Music = new MusicPlayer(@"re116_2_final(master).mp3");
			// Part1 assets. Part1 reads Part1_scene, Part1_ps, Part1_vis and Part1_logo from these
			// fields, and those names must match the identifiers in its source.
			Part1_scene = new Scene(@"cytarel\birdie03\Tentakler\Tentakler.fxo");
			Part1_img = new Texture(@"cytarel\common\Images\Particle2_1.png");
			Part1_drag = new DragAffector(0.05f);
			// The attractor follows node 0x10000001 of the scene. GetSceneNode casts the result of
			// GetNode to Node, so a result of any other type throws and ends setup through the
			// catch.
			Part1_attract = new Attractor(GetSceneNode(Part1_scene, 0x10000001));
			// Attractor fields are held as object, so properties are set through late binding; a
			// misspelt member name only fails at run time.
			SetMember(Part1_attract, "Strength", 1.8);
			// The tromb follows node 0x10000002 of Part1_scene, while the cluster, visualizer and
			// particle system share node 0x10000001.
			Part1_lfo = new LFO(LFOMode.Sine, 0.002f, 0.001f, 0.4f, 0.0f);
			Part1_tromb = new Tromb(GetSceneNode(Part1_scene, 0x10000002), 0.1f, 0.1f, 0.1f);
			// The grid cluster is shared by the visualizer and the particle system, so both work
			// on the same particle set.
			Part1_cluster = Cluster.Grid(GetSceneNode(Part1_scene, 0x10000001), 0.5f, 4.5f, 50, 37);
			// Part1 overwrites this visualizer's SpriteColor every frame with the grey computed
			// from its f curve.
			Part1_vis = new MotionSpriteVisualizer((Cluster)Part1_cluster, (Image)Part1_img, 0.02f, 0.1f, 0.1f, false);
			// The system is given the shared node, cluster, a new Euler integrator and Part1_vis.
			// Part1 later enables it and adds it to g.UpdateList.
			Part1_ps = new ParticleSystem(GetSceneNode(Part1_scene, 0x10000001), (Cluster)Part1_cluster, new EulerIntegrator(), (Visualizer)Part1_vis, 1, false);
			// The attractor is added before the drag, so the affector list holds them in that
			// order.
			CallMember(Part1_ps, "AddAffector", Part1_attract);
			CallMember(Part1_ps, "AddAffector", Part1_drag);
			// Logo texture and sprite. Part1 recomputes the sprite's position, size and texture
			// coordinates each frame before calling UpdateShape.
			Part1_logo_tex = new Texture(@"selnotec\texturer\Spritar\mystic2.png");
			Part1_logo = new Sprite((Image)Part1_logo_tex);
			// MultPart1 assets: particles go to the 512 target rt1, and the two 128 targets act as
			// the blur source and result.
			MultPart1_scene = new Scene(@"selnotec\Objekt\partikeltest\partikelscen1.fxo");
			MultPart1_gradimg = new Texture(@"selnotec\texturer\Spritar\gradient_rodlila.png");
			MultPart1_img2 = new Texture(@"cytarel\birdie03\Tentakler\Particle2_1_gro.png");
			MultPart1_img = new Texture(@"cytarel\birdie03\Tentakler\Particle2_1_gro.png");
			// rt1 is sized 512, while srcrt and resrt are 128, so the blur runs on a smaller copy
			// of the particle image.
			MultPart1_rt1 = new RenderTarget(512, false, false);
			MultPart1_srcrt = new RenderTarget(128, false, false);
			MultPart1_resrt = new RenderTarget(128, false, false);
			// Both sprites sample rt1; sprite2 is later turned 180, so the particle image is drawn
			// once upright and once rotated.
			MultPart1_sprite1 = new Sprite((Image)MultPart1_rt1);
			MultPart1_sprite2 = new Sprite((Image)MultPart1_rt1);
			// glow1 samples srcrt and glow2 samples resrt. BlurX and BlurY take them in swapped
			// order, so the final blur ends in srcrt, which glow1 draws.
			MultPart1_glow1 = new Sprite((Image)MultPart1_srcrt);
			MultPart1_glow2 = new Sprite((Image)MultPart1_resrt);
			// The gradient sprite samples a texture and is set to multiply blending below,
			// darkening what is under it.
			MultPart1_gradient = new Sprite((Image)MultPart1_gradimg);
			// Full-screen layout used for each sprite here: centre 0.5, 0.5 with Width and Height
			// 1 and additive blending.
			SetMember(MultPart1_sprite1, "XPos", 0.5);
			SetMember(MultPart1_sprite1, "YPos", 0.5);
			SetMember(MultPart1_sprite1, "Width", 1);
			SetMember(MultPart1_sprite1, "Height", 1);
			SetMember(MultPart1_sprite1, "BlendMode", SpriteBlend.Add);
			SetMember(MultPart1_sprite1, "Intensity", 1.0);
			SetMember(MultPart1_sprite2, "XPos", 0.5);
			SetMember(MultPart1_sprite2, "YPos", 0.5);
			SetMember(MultPart1_sprite2, "Width", 1);
			SetMember(MultPart1_sprite2, "Height", 1);
			SetMember(MultPart1_sprite2, "BlendMode", SpriteBlend.Add);
			SetMember(MultPart1_sprite2, "Intensity", 1.0);
			// The 180 rotation sets sprite2 apart from sprite1; every other property of the two
			// sprites is the same.
			SetMember(MultPart1_sprite2, "Angle", 180);
			SetMember(MultPart1_glow1, "XPos", 0.5);
			SetMember(MultPart1_glow1, "YPos", 0.5);
			SetMember(MultPart1_glow1, "Width", 1);
			SetMember(MultPart1_glow1, "Height", 1);
			SetMember(MultPart1_glow1, "BlendMode", SpriteBlend.Add);
			SetMember(MultPart1_glow1, "Intensity", 1.0);
			SetMember(MultPart1_glow1, "Angle", 0);
			SetMember(MultPart1_glow2, "XPos", 0.5);
			SetMember(MultPart1_glow2, "YPos", 0.5);
			SetMember(MultPart1_glow2, "Width", 1);
			SetMember(MultPart1_glow2, "Height", 1);
			SetMember(MultPart1_glow2, "BlendMode", SpriteBlend.Add);
			SetMember(MultPart1_glow2, "Intensity", 1.0);
			SetMember(MultPart1_glow2, "Angle", 0);
			SetMember(MultPart1_gradient, "XPos", 0.5);
			SetMember(MultPart1_gradient, "YPos", 0.5);
			SetMember(MultPart1_gradient, "Width", 1);
			SetMember(MultPart1_gradient, "Height", 1);
			// Mul blending gives the gradient its multiplicative effect when MultPart1 draws it
			// after glow1.
			SetMember(MultPart1_gradient, "BlendMode", SpriteBlend.Mul);
			SetMember(MultPart1_gradient, "Intensity", 1.0);
			SetMember(MultPart1_gradient, "Angle", 0);
			// First particle set: drag and an attractor on node 0x10000001, with a 3000-point
			// random sphere cluster around the same node.
			MultPart1_drag = new DragAffector(0.05f);
			MultPart1_attract = new Attractor(GetSceneNode(MultPart1_scene, 0x10000001));
			SetMember(MultPart1_attract, "Strength", 1.8);
			MultPart1_lfo = new LFO(LFOMode.Sine, 0.002f, 0.001f, 0.4f, 0.0f);
			// This tromb follows node 0x10000002 with its own arguments; it is stored in a field
			// and is not attached to either system here.
			MultPart1_tromb = new Tromb(GetSceneNode(MultPart1_scene, 0x10000002), 2, 10.1f, 0.01f);
			MultPart1_cluster = Cluster.RandomSphere(GetSceneNode(MultPart1_scene, 0x10000001), 3000, 0.3f);
			// The visualizer is created inline over the same cluster, so no field keeps it
			// separately from the system.
			MultPart1_ps = new ParticleSystem(GetSceneNode(MultPart1_scene, 0x10000001), (Cluster)MultPart1_cluster, new EulerIntegrator(), new MotionSpriteVisualizer((Cluster)MultPart1_cluster, (Image)MultPart1_img, 0.03f, 0.2f, 0.2f, false), 1, false);
			CallMember(MultPart1_ps, "AddAffector", MultPart1_attract);
			CallMember(MultPart1_ps, "AddAffector", MultPart1_drag);
			// Second particle set, built like the first but on node 0x10000000 with 4500 points
			// and its own drag and attractor.
			MultPart1_drag2 = new DragAffector(0.05f);
			MultPart1_attract2 = new Attractor(GetSceneNode(MultPart1_scene, 0x10000000));
			SetMember(MultPart1_attract2, "Strength", 1.8);
			MultPart1_lfo2 = new LFO(LFOMode.Sine, 0.002f, 0.001f, 0.4f, 0.0f);
			MultPart1_cluster2 = Cluster.RandomSphere(GetSceneNode(MultPart1_scene, 0x10000000), 4500, 0.3f);
			// ps2 uses MultPart1_img2. That texture is loaded from the same path as MultPart1_img,
			// but as a separate Texture object.
			MultPart1_ps2 = new ParticleSystem(GetSceneNode(MultPart1_scene, 0x10000000), (Cluster)MultPart1_cluster2, new EulerIntegrator(), new MotionSpriteVisualizer((Cluster)MultPart1_cluster2, (Image)MultPart1_img2, 0.03f, 0.2f, 0.2f, false), 1, false);
			CallMember(MultPart1_ps2, "AddAffector", MultPart1_attract2);
			CallMember(MultPart1_ps2, "AddAffector", MultPart1_drag2);
			// AddObj1's single sprite, centred, with size 0.48 by 0.64 and additive blending at
			// intensity 1.
			AddObj1_img = new Texture(@"selnotec\texturer\Spritar\slutsak.png");
			AddObj1_infosprite = new Sprite((Image)AddObj1_img);
			SetMember(AddObj1_infosprite, "XPos", 0.5);
			SetMember(AddObj1_infosprite, "YPos", 0.5);
			SetMember(AddObj1_infosprite, "Width", 0.48);
			SetMember(AddObj1_infosprite, "Height", 0.64);
			SetMember(AddObj1_infosprite, "BlendMode", SpriteBlend.Add);
			SetMember(AddObj1_infosprite, "Intensity", 1);
			// AddHus1 targets, both sized 520. rt1, created with the first flag true, receives the
			// scene; rt2 receives the warped grid.
			AddHus1_rt1 = new RenderTarget(520, true, false);
			AddHus1_rt2 = new RenderTarget(520, false, false);
			AddHus1_scene = new Scene(@"selnotec\objekt\temp\addhus.fxo");
			AddHus1_creds1_Tex = new Texture(@"selnotec\texturer\spritar\creds1.png");
			AddHus1_creds2_Tex = new Texture(@"selnotec\texturer\spritar\creds2.png");
			// scensprite samples rt1 and scensprite2 samples rt2. AddHus1 draws scensprite2 twice
			// per frame, the second time with a negative width.
			AddHus1_scensprite = new Sprite((Image)AddHus1_rt1);
			AddHus1_scensprite2 = new Sprite((Image)AddHus1_rt2);
			// The two credit sprites share one placement. AddHus1 shows creds1 for the first half
			// of the part and creds2 for the second half.
			AddHus1_creds1 = new Sprite((Image)AddHus1_creds1_Tex);
			AddHus1_creds2 = new Sprite((Image)AddHus1_creds2_Tex);
			SetMember(AddHus1_scensprite, "XPos", 0.5);
			SetMember(AddHus1_scensprite, "YPos", 0.5);
			SetMember(AddHus1_scensprite, "Width", 1);
			SetMember(AddHus1_scensprite, "Height", 1);
			SetMember(AddHus1_scensprite, "BlendMode", SpriteBlend.Add);
			SetMember(AddHus1_scensprite, "Intensity", 0.8);
			SetMember(AddHus1_scensprite2, "XPos", 0.5);
			SetMember(AddHus1_scensprite2, "YPos", 0.5);
			SetMember(AddHus1_scensprite2, "Width", 1);
			SetMember(AddHus1_scensprite2, "Height", 1);
			SetMember(AddHus1_scensprite2, "BlendMode", SpriteBlend.Add);
			SetMember(AddHus1_scensprite2, "Intensity", 0.8);
			SetMember(AddHus1_creds1, "XPos", 0.22);
			SetMember(AddHus1_creds1, "YPos", 0.7);
			SetMember(AddHus1_creds1, "Width", 0.4);
			// Height is (4/6.0)*0.8, which is about 0.533 and gives both credit sprites the same
			// shape.
			SetMember(AddHus1_creds1, "Height", (4/6.0)*0.8);
			SetMember(AddHus1_creds1, "BlendMode", SpriteBlend.Add);
			SetMember(AddHus1_creds1, "Intensity", 1);
			SetMember(AddHus1_creds2, "XPos", 0.22);
			SetMember(AddHus1_creds2, "YPos", 0.7);
			SetMember(AddHus1_creds2, "Width", 0.4);
			SetMember(AddHus1_creds2, "Height", (4/6.0)*0.8);
			SetMember(AddHus1_creds2, "BlendMode", SpriteBlend.Add);
			SetMember(AddHus1_creds2, "Intensity", 1);
			// The displacement grid is 40 by 40 and samples rt1. AddHus1 renders it into rt2, so
			// the scene reaches the screen only through this grid.
			AddHus1_grid = new DisplacementGrid(40, 40, (Image)AddHus1_rt1);
			AddHus1_twirl1 = new TwirlDisplacement();
			AddHus1_twirl2 = new TwirlDisplacement();
			// Both twirls are added to the grid here, and AddHus1 sets their position, strength
			// and radius every frame.
			CallMember(AddHus1_grid, "AddDisplacementFunction", AddHus1_twirl1);
			CallMember(AddHus1_grid, "AddDisplacementFunction", AddHus1_twirl2);
			// AddTun1 uses two scenes: the glow scene goes through the 256-sized blur targets, and
			// the plain scene is drawn directly to the screen.
			AddTun1_sceneglow = new Scene(@"selnotec\objekt\tunnel\Addtunnel8_glow.fxo");
			AddTun1_scene = new Scene(@"selnotec\objekt\tunnel\Addtunnel8.fxo");
			AddTun1_rt1 = new RenderTarget(256, false, false);
			AddTun1_rt2 = new RenderTarget(256, false, false);
			// AddTun1_glow samples rt1, where BlurY leaves the final blur; glow2 samples rt2, the
			// intermediate.
			AddTun1_glow = new Sprite((Image)AddTun1_rt1);
			AddTun1_glow2 = new Sprite((Image)AddTun1_rt2);
			SetMember(AddTun1_glow, "BlendMode", SpriteBlend.Add);
			SetMember(AddTun1_glow, "Intensity", 1.0);
			SetMember(AddTun1_glow, "XPos", 0.5);
			SetMember(AddTun1_glow, "YPos", 0.5);
			SetMember(AddTun1_glow, "Width", 1);
			SetMember(AddTun1_glow, "Height", 1);
			SetMember(AddTun1_glow, "Angle", 0);
			// UpdateShape runs once after placement, so the sprite has a shape before its first
			// frame. AddTun1 calls UpdateShape again each frame after setting XPos and YPos.
			CallMember(AddTun1_glow, "UpdateShape");
			SetMember(AddTun1_glow2, "BlendMode", SpriteBlend.Add);
			SetMember(AddTun1_glow2, "Intensity", 1.0);
			SetMember(AddTun1_glow2, "XPos", 0.5);
			SetMember(AddTun1_glow2, "YPos", 0.5);
			SetMember(AddTun1_glow2, "Width", 1);
			SetMember(AddTun1_glow2, "Height", 1);
			SetMember(AddTun1_glow2, "Angle", 0);
			CallMember(AddTun1_glow2, "UpdateShape");
			// Array1 assets: one scene, one particle texture, an object array and two particle
			// systems on node 0x10000000.
			Array1_scene = new Scene(@"cytarel\birdie03\metasprites\scene2_2_2.fxo");
			Array1_img1 = new Texture(@"cytarel\common\images\particle2_1_gro.png");
			// The object array is built on node 0x10000000 with the tentacle source shape and the
			// particle texture. Array1 sets its rotations and translations every frame.
			Array1_oa = new ObjectArray2(GetSceneNode(Array1_scene, 0x10000000), SourceObject.Tentacle, (Image)Array1_img1, 110, 0, 110, 0, 0, 0);
			// These start scales hold only until Array1's first frame, which replaces them with
			// the values for the current t2 stage.
			SetMember(GetMember(Array1_oa, "Start"), "ScaleX", 0.8);
			SetMember(GetMember(Array1_oa, "Start"), "ScaleY", 0.1);
			SetMember(GetMember(Array1_oa, "Start"), "ScaleZ", 0.2);
			SetMember(Array1_oa, "BlendMode", SpriteBlend.Add);
			// The attractor and drag are built and stored in fields; neither is passed to
			// AddAffector in this setup.
			Array1_attract = new Attractor(GetSceneNode(Array1_scene, 0x10000000));
			SetMember(Array1_attract, "Strength", 0.51);
			Array1_drag = new DragAffector(0.05f);
			// Two 3000-point random spheres around the same node feed ps3 and ps4, which Array1
			// updates and renders at t2*0.9.
			Array1_cluster3 = Cluster.RandomSphere(GetSceneNode(Array1_scene, 0x10000000), 3000, 7.5f);
			Array1_ps3 = new ParticleSystem(GetSceneNode(Array1_scene, 0x10000000), (Cluster)Array1_cluster3, new EulerIntegrator(), new SpriteVisualizer((Cluster)Array1_cluster3, (Image)Array1_img1, 0.05f, false), 1, false);
			Array1_cluster4 = Cluster.RandomSphere(GetSceneNode(Array1_scene, 0x10000000), 3000, 8.5f);
			Array1_ps4 = new ParticleSystem(GetSceneNode(Array1_scene, 0x10000000), (Cluster)Array1_cluster4, new EulerIntegrator(), new SpriteVisualizer((Cluster)Array1_cluster4, (Image)Array1_img1, 0.04f, false), 1, false);
			// HolObj1 assets: a glow scene and a main scene, two 256 blur targets, and four
			// particle systems.
			HolObj1_sceneglow = new Scene(@"selnotec\objekt\temp\inutisaker\nyttholobjektscen2_particles_glow.fxo");
			HolObj1_scene = new Scene(@"selnotec\objekt\temp\inutisaker\nyttholobjektscen2_particles.fxo");
			HolObj1_img = new Texture(@"cytarel\birdie03\tentakler\particle2_1_gro.png");
			HolObj1_img2 = new Texture(@"cytarel\birdie03\tentakler\particle2_1_gro.png");
			HolObj1_rt1 = new RenderTarget(256, false, false);
			HolObj1_rt2 = new RenderTarget(256, false, false);
			// HolObj1_glow samples rt1, where BlurY leaves the final blur, and is the sprite drawn
			// over the main scene.
			HolObj1_glow = new Sprite((Image)HolObj1_rt1);
			HolObj1_glow2 = new Sprite((Image)HolObj1_rt2);
			SetMember(HolObj1_glow, "BlendMode", SpriteBlend.Add);
			SetMember(HolObj1_glow, "Intensity", 1.0);
			SetMember(HolObj1_glow, "XPos", 0.5);
			SetMember(HolObj1_glow, "YPos", 0.5);
			SetMember(HolObj1_glow, "Width", 1);
			SetMember(HolObj1_glow, "Height", 1);
			SetMember(HolObj1_glow, "Angle", 0);
			CallMember(HolObj1_glow, "UpdateShape");
			SetMember(HolObj1_glow2, "BlendMode", SpriteBlend.Add);
			SetMember(HolObj1_glow2, "Intensity", 1.0);
			SetMember(HolObj1_glow2, "XPos", 0.5);
			SetMember(HolObj1_glow2, "YPos", 0.5);
			SetMember(HolObj1_glow2, "Width", 1);
			SetMember(HolObj1_glow2, "Height", 1);
			SetMember(HolObj1_glow2, "Angle", 0);
			CallMember(HolObj1_glow2, "UpdateShape");
			// ps and ps2 each have their own attractor and drag, on nodes 0x10000001 and
			// 0x10000002 respectively.
			HolObj1_drag = new DragAffector(0.05f);
			HolObj1_attract = new Attractor(GetSceneNode(HolObj1_scene, 0x10000001));
			SetMember(HolObj1_attract, "Strength", 1.2);
			HolObj1_cluster = Cluster.RandomSphere(GetSceneNode(HolObj1_scene, 0x10000001), 3000, 3.0f);
			// The visualizer is kept in a field so that its SpriteColor can be set after the
			// system is built.
			HolObj1_visualizer = new MotionSpriteVisualizer((Cluster)HolObj1_cluster, (Image)HolObj1_img2, 0.12f, 0.3f, 0.1f, true);
			HolObj1_ps = new ParticleSystem(GetSceneNode(HolObj1_scene, 0x10000001), (Cluster)HolObj1_cluster, new EulerIntegrator(), (Visualizer)HolObj1_visualizer, 1, false);
			CallMember(HolObj1_ps, "AddAffector", HolObj1_attract);
			CallMember(HolObj1_ps, "AddAffector", HolObj1_drag);
			// Tints the sprites of the first system; the second system is given a different colour
			// further down.
			SetMember(HolObj1_visualizer, "SpriteColor", System.Drawing.Color.FromArgb(155,75,115));
			HolObj1_drag2 = new DragAffector(0.05f);
			HolObj1_attract2 = new Attractor(GetSceneNode(HolObj1_scene, 0x10000002));
			SetMember(HolObj1_attract2, "Strength", 1.2);
			HolObj1_cluster2 = Cluster.RandomSphere(GetSceneNode(HolObj1_scene, 0x10000002), 3000, 2.5f);
			HolObj1_visualizer2 = new MotionSpriteVisualizer((Cluster)HolObj1_cluster2, (Image)HolObj1_img, 0.12f, 0.3f, 0.1f, true);
			HolObj1_ps2 = new ParticleSystem(GetSceneNode(HolObj1_scene, 0x10000002), (Cluster)HolObj1_cluster2, new EulerIntegrator(), (Visualizer)HolObj1_visualizer2, 1, false);
			CallMember(HolObj1_ps2, "AddAffector", HolObj1_attract2);
			CallMember(HolObj1_ps2, "AddAffector", HolObj1_drag2);
			SetMember(HolObj1_visualizer2, "SpriteColor", System.Drawing.Color.FromArgb(155,105,45));
			// A single gravity affector with a small downward pull of -0.05 on Y is shared by ps3
			// and ps4.
			HolObj1_gravity = new GravityAffector();
			CallMember(HolObj1_gravity, "SetGravity", 0, -0.05, 0);
			// This rebinds the HolObj1_attract field to a new attractor on node 0x10000000. The
			// assignment does not change the affector passed to ps earlier, and the new object is
			// not given to any system here.
			HolObj1_attract = new Attractor(GetSceneNode(HolObj1_scene, 0x10000000));
			SetMember(HolObj1_attract, "Strength", 0.51);
			// HolObj1_drag is also rebound. This newer drag is the one added to ps3 and ps4, next
			// to the shared gravity.
			HolObj1_drag = new DragAffector(0.05f);
			// ps3 and ps4 use 2000-point random spheres with different spread values and sprite
			// sizes 0.02 and 0.014.
			HolObj1_cluster3 = Cluster.RandomSphere(GetSceneNode(HolObj1_scene, 0x10000000), 2000, 10.5f);
			HolObj1_ps3 = new ParticleSystem(GetSceneNode(HolObj1_scene, 0x10000000), (Cluster)HolObj1_cluster3, new EulerIntegrator(), new SpriteVisualizer((Cluster)HolObj1_cluster3, (Image)HolObj1_img, 0.02f, false), 1, false);
			CallMember(HolObj1_ps3, "AddAffector", HolObj1_drag);
			CallMember(HolObj1_ps3, "AddAffector", HolObj1_gravity);
			HolObj1_cluster4 = Cluster.RandomSphere(GetSceneNode(HolObj1_scene, 0x10000000), 2000, 4.5f);
			HolObj1_ps4 = new ParticleSystem(GetSceneNode(HolObj1_scene, 0x10000000), (Cluster)HolObj1_cluster4, new EulerIntegrator(), new SpriteVisualizer((Cluster)HolObj1_cluster4, (Image)HolObj1_img, 0.014f, false), 1, false);
			CallMember(HolObj1_ps4, "AddAffector", HolObj1_drag);
			CallMember(HolObj1_ps4, "AddAffector", HolObj1_gravity);
			// Spike1 assets follow the same glow-scene, main-scene and two-target pattern as
			// AddTun1 and HolObj1.
			Spike1_sceneglow = new Scene(@"selnotec\objekt\temp\spikeball2_glow.fxo");
			Spike1_scene = new Scene(@"selnotec\objekt\temp\spikeball2.fxo");
			Spike1_img = new Texture(@"cytarel\birdie03\tentakler\particle2_1_cyan2.png");
			Spike1_rt1 = new RenderTarget(256, false, false);
			Spike1_rt2 = new RenderTarget(256, false, false);
			Spike1_glow = new Sprite((Image)Spike1_rt1);
			Spike1_glow2 = new Sprite((Image)Spike1_rt2);
			SetMember(Spike1_glow, "BlendMode", SpriteBlend.Add);
			SetMember(Spike1_glow, "Intensity", 1.0);
			SetMember(Spike1_glow, "XPos", 0.5);
			SetMember(Spike1_glow, "YPos", 0.5);
			SetMember(Spike1_glow, "Width", 1);
			SetMember(Spike1_glow, "Height", 1);
			SetMember(Spike1_glow, "Angle", 0);
			CallMember(Spike1_glow, "UpdateShape");
			SetMember(Spike1_glow2, "BlendMode", SpriteBlend.Add);
			SetMember(Spike1_glow2, "Intensity", 1.0);
			SetMember(Spike1_glow2, "XPos", 0.5);
			SetMember(Spike1_glow2, "YPos", 0.5);
			SetMember(Spike1_glow2, "Width", 1);
			SetMember(Spike1_glow2, "Height", 1);
			SetMember(Spike1_glow2, "Angle", 0);
			CallMember(Spike1_glow2, "UpdateShape");
			// The attractor and drag are stored in fields; ps3 and ps4 below are built without
			// affectors.
			Spike1_attract = new Attractor(GetSceneNode(Spike1_scene, 0x10000000));
			SetMember(Spike1_attract, "Strength", 0.51);
			Spike1_drag = new DragAffector(0.05f);
			Spike1_cluster3 = Cluster.RandomSphere(GetSceneNode(Spike1_scene, 0x10000000), 3000, 8.5f);
			Spike1_ps3 = new ParticleSystem(GetSceneNode(Spike1_scene, 0x10000000), (Cluster)Spike1_cluster3, new EulerIntegrator(), new SpriteVisualizer((Cluster)Spike1_cluster3, (Image)Spike1_img, 0.05f, false), 1, false);
			Spike1_cluster4 = Cluster.RandomSphere(GetSceneNode(Spike1_scene, 0x10000000), 4000, 3.5f);
			Spike1_ps4 = new ParticleSystem(GetSceneNode(Spike1_scene, 0x10000000), (Cluster)Spike1_cluster4, new EulerIntegrator(), new SpriteVisualizer((Cluster)Spike1_cluster4, (Image)Spike1_img, 0.05f, false), 1, false);
			// Tent1 assets: particle target rt1 at 512 and blur targets srcrt and resrt at 128.
			// The layout is the same as MultPart1's, with a different logo texture.
			Tent1_scene = new Scene(@"selnotec\objekt\Tentakler\tenttest4.fxo");
			Tent1_gradimg = new Texture(@"selnotec\texturer\spritar\gradient_rodlila.png");
			Tent1_img = new Texture(@"cytarel\birdie03\Tentakler\particle2_1_gro.png");
			Tent1_logo_tex = new Texture(@"selnotec\texturer\Spritar\retox.png");
			Tent1_logo = new Sprite((Image)Tent1_logo_tex);
			Tent1_rt1 = new RenderTarget(512, false, false);
			Tent1_srcrt = new RenderTarget(128, false, false);
			Tent1_resrt = new RenderTarget(128, false, false);
			Tent1_sprite1 = new Sprite((Image)Tent1_rt1);
			Tent1_sprite2 = new Sprite((Image)Tent1_rt1);
			Tent1_glow1 = new Sprite((Image)Tent1_srcrt);
			Tent1_glow2 = new Sprite((Image)Tent1_resrt);
			Tent1_gradient = new Sprite((Image)Tent1_gradimg);
			SetMember(Tent1_sprite1, "XPos", 0.5);
			SetMember(Tent1_sprite1, "YPos", 0.5);
			SetMember(Tent1_sprite1, "Width", 1);
			SetMember(Tent1_sprite1, "Height", 1);
			SetMember(Tent1_sprite1, "BlendMode", SpriteBlend.Add);
			SetMember(Tent1_sprite1, "Intensity", 1.0);
			SetMember(Tent1_sprite2, "XPos", 0.5);
			SetMember(Tent1_sprite2, "YPos", 0.5);
			SetMember(Tent1_sprite2, "Width", 1);
			SetMember(Tent1_sprite2, "Height", 1);
			SetMember(Tent1_sprite2, "BlendMode", SpriteBlend.Add);
			SetMember(Tent1_sprite2, "Intensity", 1.0);
			SetMember(Tent1_sprite2, "Angle", 180);
			SetMember(Tent1_glow1, "XPos", 0.5);
			SetMember(Tent1_glow1, "YPos", 0.5);
			SetMember(Tent1_glow1, "Width", 1);
			SetMember(Tent1_glow1, "Height", 1);
			SetMember(Tent1_glow1, "BlendMode", SpriteBlend.Add);
			SetMember(Tent1_glow1, "Intensity", 1.0);
			SetMember(Tent1_glow1, "Angle", 0);
			SetMember(Tent1_glow2, "XPos", 0.5);
			SetMember(Tent1_glow2, "YPos", 0.5);
			SetMember(Tent1_glow2, "Width", 1);
			SetMember(Tent1_glow2, "Height", 1);
			SetMember(Tent1_glow2, "BlendMode", SpriteBlend.Add);
			SetMember(Tent1_glow2, "Intensity", 1.0);
			SetMember(Tent1_glow2, "Angle", 0);
			SetMember(Tent1_gradient, "XPos", 0.5);
			SetMember(Tent1_gradient, "YPos", 0.5);
			SetMember(Tent1_gradient, "Width", 1);
			SetMember(Tent1_gradient, "Height", 1);
			SetMember(Tent1_gradient, "BlendMode", SpriteBlend.Mul);
			SetMember(Tent1_gradient, "Intensity", 1.0);
			SetMember(Tent1_gradient, "Angle", 0);
			// Both rt1 sprites get their shape once here; Tent1 calls UpdateShape again every
			// frame before rendering them.
			CallMember(Tent1_sprite1, "UpdateShape");
			CallMember(Tent1_sprite2, "UpdateShape");
			// Each tentacle is a line of 200 particles, and there are 16 tentacles.
			Tent1_pcount = 200;
			Tent1_count = 16;
			// The array length comes from Tent1_count, and the loop below fills every slot, from 0
			// to count-1.
			Tent1_systems = new ParticleSystem[(int)Tent1_count];
			// One Verlet integrator with Drag 0 is passed to all sixteen systems, so they share a
			// single integrator instance.
			Tent1_integrator = new VerletIntegrator();
			SetMember(Tent1_integrator, "Drag", 0.0);
			// CurrentIndex is a script field, so the loop converts it with ToNumber on every test
			// and increment rather than using an int counter.
			for( CurrentIndex = 0; ToNumber(CurrentIndex) < ToNumber(Tent1_count); CurrentIndex = ToNumber(CurrentIndex) + 1 )
			{
				// index selects node 0x10000001 + index. For 16 systems that covers nodes
				// 0x10000001 through 0x10000010.
				int index = (int)ToNumber(CurrentIndex);
				// The fields for the wire constraint, fixed constraint and cluster are overwritten
				// on every pass. After the loop they name the objects of the last tentacle.
				Tent1_wireconst = new WireConstraint(GetSceneNode(Tent1_scene, 0x10000001 + index), 1.6f, true, 2);
				Tent1_fixconst = new FixedPositionConstraint(GetSceneNode(Tent1_scene, 0x10000001 + index), 2);
				// Each line cluster starts from its own node and holds Tent1_pcount particles.
				Tent1_cluster = Cluster.Line(GetSceneNode(Tent1_scene, 0x10000001 + index), 1.0f, (int)Tent1_pcount);
				((ParticleSystem[])Tent1_systems)[index] = new ParticleSystem(GetSceneNode(Tent1_scene, 0x10000001 + index), (Cluster)Tent1_cluster, (Integrator)Tent1_integrator, new SpriteVisualizer((Cluster)Tent1_cluster, (Image)Tent1_img, 0.03f, false), 2, true);
				// Both constraints are added to the system just placed in the array, so each
				// tentacle has its own pair.
				CallMember(((ParticleSystem[])Tent1_systems)[index], "AddConstraint", Tent1_wireconst);
				CallMember(((ParticleSystem[])Tent1_systems)[index], "AddConstraint", Tent1_fixconst);
			}
			// Meta1 assets: a scene, two 256 blur targets, a small particle cluster and a
			// marching-cubes grid on node 0x10000000.
			Meta1_scene = new Scene(@"cytarel\birdie03\metasprites\scene4.fxo");
			Meta1_rt1 = new RenderTarget(256, false, false);
			Meta1_rt2 = new RenderTarget(256, false, false);
			Meta1_glow = new Sprite((Image)Meta1_rt1);
			Meta1_glow2 = new Sprite((Image)Meta1_rt2);
			SetMember(Meta1_glow, "BlendMode", SpriteBlend.Add);
			SetMember(Meta1_glow, "Intensity", 1.0);
			SetMember(Meta1_glow, "XPos", 0.5);
			SetMember(Meta1_glow, "YPos", 0.5);
			SetMember(Meta1_glow, "Width", 1);
			SetMember(Meta1_glow, "Height", 1);
			SetMember(Meta1_glow, "Angle", 0);
			CallMember(Meta1_glow, "UpdateShape");
			SetMember(Meta1_glow2, "BlendMode", SpriteBlend.Add);
			SetMember(Meta1_glow2, "Intensity", 1.0);
			SetMember(Meta1_glow2, "XPos", 0.5);
			SetMember(Meta1_glow2, "YPos", 0.5);
			SetMember(Meta1_glow2, "Width", 1);
			SetMember(Meta1_glow2, "Height", 1);
			SetMember(Meta1_glow2, "Angle", 0);
			CallMember(Meta1_glow2, "UpdateShape");
			Meta1_img1 = new Texture(@"cytarel\common\textures\Env1_512.png");
			Meta1_img2 = new Texture(@"cytarel\common\images\particle1.png");
			Meta1_img3 = new Texture(@"selnotec\env1_256_glow.png");
			// A 2 by 2 grid cluster on node 0x10000001. Meta1 passes this cluster to RenderSprites
			// every frame.
			Meta1_cluster = Cluster.Grid(GetSceneNode(Meta1_scene, 0x10000001), 0.3f, 0.3f, 2, 2);
			Meta1_grav = new GravityAffector();
			CallMember(Meta1_grav, "SetGravity", 0, -0.002, 0);
			Meta1_flock = new FlockingAffector(2, 0.001f, 0.5f);
			Meta1_drag = new DragAffector(2);
			// The second argument to NoiseAffector is passed unchanged, and nothing else in this
			// code reads it.
			Meta1_noise = new NoiseAffector(0.5f, 1494260416);
			Meta1_attract = new Attractor(GetSceneNode(Meta1_scene, 0x10000000));
			SetMember(Meta1_attract, "Strength", 0.01);
			Meta1_vis = new SpriteVisualizer((Cluster)Meta1_cluster, (Image)Meta1_img2, 0.1f, false);
			// The system gets drag, noise and the attractor, in that order. The gravity and
			// flocking affectors built above are not added to it.
			Meta1_ps = new ParticleSystem(GetSceneNode(Meta1_scene, 0x10000000), (Cluster)Meta1_cluster, new EulerIntegrator(), (Visualizer)Meta1_vis, 0, false);
			CallMember(Meta1_ps, "AddAffector", Meta1_drag);
			CallMember(Meta1_ps, "AddAffector", Meta1_noise);
			CallMember(Meta1_ps, "AddAffector", Meta1_attract);
			// The marching-cubes grid samples Meta1_img1 and is configured with fixed lighting and
			// material values before Meta1 first renders it.
			Meta1_meta = new MarchingCubesGrid(GetSceneNode(Meta1_scene, 0x10000000), (Image)Meta1_img1, 20000, 30, 30, 30, 20, 0.3f);
			CallMember(Meta1_meta, "FillEdges", 0.15);
			SetMember(Meta1_meta, "AmbientR", 255);
			SetMember(Meta1_meta, "AmbientG", 255);
			SetMember(Meta1_meta, "AmbientB", 255);
			SetMember(Meta1_meta, "AddEnvmap", false);
			SetMember(Meta1_meta, "MaterialAmbient", System.Drawing.Color.FromArgb(70,60,60));
			SetMember(Meta1_meta, "MaterialDiffuse", System.Drawing.Color.FromArgb(255,255,255));
			SetMember(Meta1_meta, "MaterialSpecular", System.Drawing.Color.FromArgb(100,100,100));
			SetMember(Meta1_meta, "MaterialSpecularSharpness", 20);
			// Meta2 assets. Meta2 itself replaces Meta2_cluster and Meta2_ps on every call, so
			// only the scene, targets, sprites, attractor, visualizer and grid built here reach
			// the screen.
			Meta2_scene = new Scene(@"selnotec\objekt\inutikuberscen1.fxo");
			Meta2_img1 = new Texture(@"cytarel\common\textures\Env1_512.png");
			Meta2_img2 = new Texture(@"cytarel\common\images\particle1.png");
			Meta2_rt1 = new RenderTarget(256, false, false);
			Meta2_rt2 = new RenderTarget(256, false, false);
			Meta2_glow = new Sprite((Image)Meta2_rt1);
			Meta2_glow2 = new Sprite((Image)Meta2_rt2);
			SetMember(Meta2_glow, "BlendMode", SpriteBlend.Add);
			SetMember(Meta2_glow, "Intensity", 1.0);
			SetMember(Meta2_glow, "XPos", 0.5);
			SetMember(Meta2_glow, "YPos", 0.5);
			SetMember(Meta2_glow, "Width", 1);
			SetMember(Meta2_glow, "Height", 1);
			SetMember(Meta2_glow, "Angle", 0);
			CallMember(Meta2_glow, "UpdateShape");
			SetMember(Meta2_glow2, "BlendMode", SpriteBlend.Add);
			SetMember(Meta2_glow2, "Intensity", 1.0);
			SetMember(Meta2_glow2, "XPos", 0.5);
			SetMember(Meta2_glow2, "YPos", 0.5);
			SetMember(Meta2_glow2, "Width", 1);
			SetMember(Meta2_glow2, "Height", 1);
			SetMember(Meta2_glow2, "Angle", 0);
			CallMember(Meta2_glow2, "UpdateShape");
			// This 20-point sphere and the system below are replaced by Meta2's own 40-point
			// hollow sphere and new ParticleSystem before the first frame.
			Meta2_cluster = Cluster.RandomSphere(GetSceneNode(Meta2_scene, 0x10000001), 20, 0.5f);
			Meta2_grav = new GravityAffector();
			CallMember(Meta2_grav, "SetGravity", 0, -0.002, 0);
			Meta2_flock = new FlockingAffector(5, 0.001f, 0.5f);
			Meta2_drag = new DragAffector(1);
			Meta2_noise = new NoiseAffector(0.5f, 1533601772);
			// The attractor starts at -0.02; Meta2 overwrites Strength from its own t2 curve every
			// frame.
			Meta2_attract = new Attractor(GetSceneNode(Meta2_scene, 0x10000001));
			SetMember(Meta2_attract, "Strength", -0.02);
			Meta2_vis = new SpriteVisualizer((Cluster)Meta2_cluster, (Image)Meta2_img2, 0.1f, false);
			Meta2_ps = new ParticleSystem(GetSceneNode(Meta2_scene, 0x10000001), (Cluster)Meta2_cluster, new EulerIntegrator(), (Visualizer)Meta2_vis, 0, false);
			CallMember(Meta2_ps, "AddAffector", Meta2_attract);
			// A 35-cube grid with zero ambient and the environment map turned on; Meta2 clears it
			// once per call.
			Meta2_meta = new MarchingCubesGrid(GetSceneNode(Meta2_scene, 0x10000001), (Image)Meta2_img1, 20000, 35, 35, 35, 20, 0.3f);
			SetMember(Meta2_meta, "AmbientR", 0);
			SetMember(Meta2_meta, "AmbientG", 0);
			SetMember(Meta2_meta, "AmbientB", 0);
			SetMember(Meta2_meta, "AddEnvmap", true);
			SetMember(Meta2_meta, "MaterialAmbient", System.Drawing.Color.FromArgb(150,150,150));
			SetMember(Meta2_meta, "MaterialDiffuse", System.Drawing.Color.FromArgb(25,35,45));
			SetMember(Meta2_meta, "MaterialSpecular", System.Drawing.Color.FromArgb(0,0,0));
			SetMember(Meta2_meta, "MaterialSpecularSharpness", 20);
			// Sten1 assets: tentacles drawn with a cylinder visualizer and a jpg texture.
			Sten1_scene = new Scene(@"cytarel\birdie03\Tentakler\Tentakler2.fxo");
			Sten1_img2 = new Texture(@"cytarel\birdie03\Tentakler\trainpart12c.jpg");
			Sten1_gravity = new GravityAffector();
			CallMember(Sten1_gravity, "SetGravity", 0, -7.3, 0);
			// Sten1_noise is assigned again with argument 10 a few steps below, so only that later
			// object stays in the field.
			Sten1_noise = new NoiseAffector(2);
			Sten1_pull = new Attractor(GetSceneNode(Sten1_scene, 0x10000000));
			SetMember(Sten1_pull, "Strength", -0.0);
			Sten1_pcount = 40;
			// The flocking affector is sized from Sten1_pcount, so pcount must be set before this
			// line.
			Sten1_flock = new FlockingAffector((int)Sten1_pcount, 0.01f, 40);
			Sten1_noise = new NoiseAffector(10);
			// Six systems, each on node 0x10000001 + index, so nodes 0x10000001 through
			// 0x10000006.
			Sten1_count = 6;
			Sten1_systems = new ParticleSystem[(int)Sten1_count];
			Sten1_integrator = new VerletIntegrator();
			SetMember(Sten1_integrator, "Drag", 0.01);
			for( CurrentIndex = 0; ToNumber(CurrentIndex) < ToNumber(Sten1_count); CurrentIndex = ToNumber(CurrentIndex) + 1 )
			{
				int index = (int)ToNumber(CurrentIndex);
				// Per-tentacle constraints, as in Tent1. Here the wire length is 2.0 and the
				// fixed-position constraint is given 0 instead of Tent1's 2.
				Sten1_wireconst = new WireConstraint(GetSceneNode(Sten1_scene, 0x10000001 + index), 2.0f, true, 2);
				Sten1_fixconst = new FixedPositionConstraint(GetSceneNode(Sten1_scene, 0x10000001 + index), 0);
				Sten1_cluster = Cluster.Line(GetSceneNode(Sten1_scene, 0x10000001 + index), 1.0f, (int)Sten1_pcount);
				((ParticleSystem[])Sten1_systems)[index] = new ParticleSystem(GetSceneNode(Sten1_scene, 0x10000001 + index), (Cluster)Sten1_cluster, (Integrator)Sten1_integrator, new CylinderVisualizer((Cluster)Sten1_cluster, 0.2f, 6, (Image)Sten1_img2, false), 1, true);
				// Each system gets its own wire and fixed constraint. The last two objects built
				// stay in the Sten1 fields after the loop.
				CallMember(((ParticleSystem[])Sten1_systems)[index], "AddConstraint", Sten1_wireconst);
				CallMember(((ParticleSystem[])Sten1_systems)[index], "AddConstraint", Sten1_fixconst);
			}
			// Obj1 assets follow the glow-then-main pattern, with 5000- and 6000-point random
			// spheres whose visualizers get the last flag true.
			Obj1_sceneglow = new Scene(@"selnotec\objekt\temp\jitterobjekt1_glow.fxo");
			Obj1_scene = new Scene(@"selnotec\objekt\temp\jitterobjekt1.fxo");
			Obj1_gradImg = new Texture(@"selnotec\texturer\spritar\gradient_rodlila.png");
			Obj1_img = new Texture(@"cytarel\birdie03\tentakler\particle2_1_cyan2.png");
			Obj1_rt1 = new RenderTarget(256, false, false);
			Obj1_rt2 = new RenderTarget(256, false, false);
			Obj1_glow = new Sprite((Image)Obj1_rt1);
			Obj1_glow2 = new Sprite((Image)Obj1_rt2);
			SetMember(Obj1_glow, "BlendMode", SpriteBlend.Add);
			SetMember(Obj1_glow, "Intensity", 1.0);
			SetMember(Obj1_glow, "XPos", 0.5);
			SetMember(Obj1_glow, "YPos", 0.5);
			SetMember(Obj1_glow, "Width", 1);
			SetMember(Obj1_glow, "Height", 1);
			SetMember(Obj1_glow, "Angle", 0);
			CallMember(Obj1_glow, "UpdateShape");
			SetMember(Obj1_glow2, "BlendMode", SpriteBlend.Add);
			SetMember(Obj1_glow2, "Intensity", 1.0);
			SetMember(Obj1_glow2, "XPos", 0.5);
			SetMember(Obj1_glow2, "YPos", 0.5);
			SetMember(Obj1_glow2, "Width", 1);
			SetMember(Obj1_glow2, "Height", 1);
			SetMember(Obj1_glow2, "Angle", 0);
			CallMember(Obj1_glow2, "UpdateShape");
			Obj1_attract = new Attractor(GetSceneNode(Obj1_scene, 0x10000000));
			SetMember(Obj1_attract, "Strength", 0.51);
			Obj1_drag = new DragAffector(0.05f);
			Obj1_cluster3 = Cluster.RandomSphere(GetSceneNode(Obj1_scene, 0x10000000), 5000, 10.5f);
			Obj1_ps3 = new ParticleSystem(GetSceneNode(Obj1_scene, 0x10000000), (Cluster)Obj1_cluster3, new EulerIntegrator(), new SpriteVisualizer((Cluster)Obj1_cluster3, (Image)Obj1_img, 0.06f, true), 1, false);
			Obj1_cluster4 = Cluster.RandomSphere(GetSceneNode(Obj1_scene, 0x10000000), 6000, 4.5f);
			Obj1_ps4 = new ParticleSystem(GetSceneNode(Obj1_scene, 0x10000000), (Cluster)Obj1_cluster4, new EulerIntegrator(), new SpriteVisualizer((Cluster)Obj1_cluster4, (Image)Obj1_img, 0.03f, true), 1, false);
			// The tempo is set before Timeline is started.
			CallMember(Timeline, "SetBPM", 132);
			// PartPos is the running start beat; each part call is followed by adding that part's
			// duration to it.
			PartPos = 0;
			// Contrast and brightness are applied through UpdateGamma once, before any part draws.
			SetMember(Renderer, "Contrast", 0.55);
			SetMember(Renderer, "Brightness", 0.53);
			CallMember(Renderer, "UpdateGamma");
			// The music is started before the timeline, and the parts begin right after.
			CallMember(Music, "Start");
			CallMember(Timeline, "Start");
			// Part1 covers beats 0 to 64. Like every part, it returns as soon as the clock passes
			// start plus duration, or when g stops running.
			Part1_Duration = 64;
			// Each part call passes the this-object on top of the engine's scope stack, the
			// engine, the start beat and the length in beats.
			Part1(((IActivationObject)engine.ScriptObjectStackTop()).GetDefaultThisObject(), engine, PartPos, Part1_Duration);
			PartPos = ToNumber(PartPos) + ToNumber(Part1_Duration);
			// Tent1 covers beats 64 to 128.
			Tent1_Duration = 64;
			Tent1(((IActivationObject)engine.ScriptObjectStackTop()).GetDefaultThisObject(), engine, PartPos, Tent1_Duration);
			PartPos = ToNumber(PartPos) + ToNumber(Tent1_Duration);
			// Meta2_Duration is the step of 2 beats. Meta2_Duration2 grows by that step after each
			// call.
			Meta2_Duration = 2;
			Meta2_Duration2 = Meta2_Duration;
			// Sixteen calls share start beat 128 with lengths 2, 4, ..., 32. Call k runs until
			// beat 128+2k, so each call fills the next two beats with a fresh particle system. A
			// call entered after its end beat returns right after its setup.
			for( CurrentIndex = 0; ToNumber(CurrentIndex) < 16; CurrentIndex = ToNumber(CurrentIndex) + 1 )
			{
				Meta2(((IActivationObject)engine.ScriptObjectStackTop()).GetDefaultThisObject(), engine, PartPos, Meta2_Duration2);
				Meta2_Duration2 = ToNumber(Meta2_Duration2) + ToNumber(Meta2_Duration);
			}
			// PartPos is moved past the Meta2 run in sixteen 2-beat steps: 128 + 32 gives 160.
			for( CurrentIndex = 0; ToNumber(CurrentIndex) < 16; CurrentIndex = ToNumber(CurrentIndex) + 1 )
			{
				PartPos = ToNumber(PartPos) + ToNumber(Meta2_Duration);
			}
			// AddTun1 covers beats 160 to 224.
			AddTun1_Duration = 64;
			AddTun1(((IActivationObject)engine.ScriptObjectStackTop()).GetDefaultThisObject(), engine, PartPos, AddTun1_Duration);
			PartPos = ToNumber(PartPos) + ToNumber(AddTun1_Duration);
			// AddHus1 covers beats 224 to 256.
			AddHus1_Duration = 32;
			AddHus1(((IActivationObject)engine.ScriptObjectStackTop()).GetDefaultThisObject(), engine, PartPos, AddHus1_Duration);
			PartPos = ToNumber(PartPos) + ToNumber(AddHus1_Duration);
			// Array1 covers beats 256 to 320.
			Array1_Duration = 64;
			Array1(((IActivationObject)engine.ScriptObjectStackTop()).GetDefaultThisObject(), engine, PartPos, Array1_Duration);
			PartPos = ToNumber(PartPos) + ToNumber(Array1_Duration);
			// Meta1 covers beats 320 to 352.
			Meta1_Duration = 32;
			Meta1(((IActivationObject)engine.ScriptObjectStackTop()).GetDefaultThisObject(), engine, PartPos, Meta1_Duration);
			PartPos = ToNumber(PartPos) + ToNumber(Meta1_Duration);
			// Spike1 covers beats 352 to 384.
			Spike1_Duration = 32;
			Spike1(((IActivationObject)engine.ScriptObjectStackTop()).GetDefaultThisObject(), engine, PartPos, Spike1_Duration);
			PartPos = ToNumber(PartPos) + ToNumber(Spike1_Duration);
			// Obj1 covers beats 384 to 416.
			Obj1_Duration = 32;
			Obj1(((IActivationObject)engine.ScriptObjectStackTop()).GetDefaultThisObject(), engine, PartPos, Obj1_Duration);
			PartPos = ToNumber(PartPos) + ToNumber(Obj1_Duration);
			// HolObj1 covers beats 416 to 480.
			HolObj1_Duration = 64;
			HolObj1(((IActivationObject)engine.ScriptObjectStackTop()).GetDefaultThisObject(), engine, PartPos, HolObj1_Duration);
			PartPos = ToNumber(PartPos) + ToNumber(HolObj1_Duration);
			// AddObj1 covers beats 480 to 528, the end of the schedule.
			AddObj1_Duration = 48;
			AddObj1(((IActivationObject)engine.ScriptObjectStackTop()).GetDefaultThisObject(), engine, PartPos, AddObj1_Duration);
			PartPos = ToNumber(PartPos) + ToNumber(AddObj1_Duration);
			// The music is stopped only when every part returned without throwing; on the
			// exception path this call is skipped.
			CallMember(Music, "Stop");
		}
		catch(Exception e)
		{
			// Turns the caught .NET exception into the JScript value a script catch would receive,
			// then prints its text and stack trace through late binding.
			ResultSlot = Try.JScriptExceptionValue(e, engine);
			Console.WriteLine(CallMember(ResultSlot, "ToString"));
			Console.WriteLine(GetMember(ResultSlot, "StackTrace"));
		}
		// Runs after both the normal path and the catch, because the catch handles every Exception
		// and does not rethrow.
		CallMember(Renderer, "StopThread");
		// Removes the scope entry pushed at the start of the method, leaving the engine's stack as
		// it was on entry.
		engine.PopScriptObject();
		// The return value is always null; success or failure shows only in the console output.
		return null;
	}

	/// <summary>
	/// Calls the named member on target, resolving the name at call time, and returns whatever the
	/// call returns. An unknown name or wrong arguments fail only when the call is made.
	/// </summary>
	private object CallMember(object target, string name, params object[] arguments)
	{
		// A new binding is created on every call, so no lookup is cached between calls.
		LateBinding binding = new LateBinding(name);
		// Convert.ToObject gives the binding a JScript object view of the target, so primitive
		// values also get their members looked up.
		binding.obj = Microsoft.JScript.Convert.ToObject(target, engine);
		// The two false flags make this an ordinary method call: not a constructor call and not a
		// bracket (indexer) access.
		return binding.Call(arguments, false, false, engine);
	}

	/// <summary>
	/// Reads the named property of target through a fresh late binding; it is used for nested
	/// settings such as the object array's Start and for the exception's StackTrace.
	/// </summary>
	private object GetMember(object target, string name)
	{
		LateBinding binding = new LateBinding(name);
		binding.obj = Microsoft.JScript.Convert.ToObject(target, engine);
		// GetNonMissingValue reads the bound member's value from the object that ToObject
		// produced.
		return binding.GetNonMissingValue();
	}

	/// <summary>
	/// Writes value to the named property of target through a fresh late binding; the setup code
	/// uses it for every property it assigns.
	/// </summary>
	private void SetMember(object target, string name, object value)
	{
		LateBinding binding = new LateBinding(name);
		binding.obj = Microsoft.JScript.Convert.ToObject(target, engine);
		binding.SetValue(value);
	}

	/// <summary>
	/// Looks up a node by id through the scene's GetNode and casts the result. A null result passes
	/// through as null, and a result of any other type throws InvalidCastException.
	/// </summary>
	private Node GetSceneNode(object scene, object id)
	{
		return (Node)CallMember(scene, "GetNode", id);
	}

	/// <summary>
	/// Converts a script value to a double using JScript rules; the loop counters and durations
	/// stored in object fields are compared and added through this.
	/// </summary>
	private static double ToNumber(object value)
	{
		return Microsoft.JScript.Convert.ToNumber(value);
	}
}
