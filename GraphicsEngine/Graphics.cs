/*
 * Runs the Direct3D window on its own thread and gives the calling thread a drawing API on the
 * shared static device. The constructors start the window thread and suspend the caller. The
 * window thread creates the device, resumes the caller, then runs the message loop, and when the
 * loop ends it disposes the device and clears Running. Begin and End bracket each scene on the
 * back buffer or a RenderTarget, suspending the window thread in between and setting the static
 * Width and Height that sprites scale by. The blur methods ping-pong additive sprite passes
 * between two targets, and a timer drives the ContineousUpdate objects in UpdateList.
 */
using System;
using System.Collections;
using System.Threading;
using System.Timers;

using System.Drawing;
using System.Windows.Forms;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
//<using> all must be described in project properties!
namespace GraphicsEngine
{
	public class Graphics
	{
		// Members
		private int m_AppStatus;
        /// <summary>
        /// Pixel size of whatever is being drawn to: the viewport outside a scene, the
        /// RenderTarget's size inside Begin(rt). Sprites multiply their fractional coordinates by
        /// these.
        /// </summary>
        public static int Width;
        public static int Height;
		/// <summary>
		/// Shared by all sprites and targets. It is null until the window thread creates it and
		/// again after the window loop ends, which turns the guarded drawing calls into no-ops.
		/// </summary>
		public static Device D3D_Device = null;
		private Form m_Window;
        private Thread m_Thread;
        private Thread m_MasterThread;
        private Thread m_UpdateThread;

        private System.Timers.Timer m_UpdateTimer;

        private bool m_FullScreen = false;
        private int m_Width = 0;
        private int m_Height = 0;

        /// <summary>
        /// Cleared by a key press or when the window loop ends; the caller polls it to leave its
        /// loop.
        /// </summary>
        public bool Running = true;
		/// <summary>
		/// Target of the open scene, so End knows whether to end the device scene or the
		/// RenderTarget's.
		/// </summary>
		private RenderTarget m_CurrentRT = null;
        /// <summary>
        /// Reused by each UpdateGamma call.
        /// </summary>
        private short[] m_RedRamp = new short[256];
        private short[] m_GreenRamp = new short[256];
        private short[] m_BlueRamp = new short[256];

        /// <summary>
        /// Gamma inputs: Contrast 0.5 and Brightness 0.5 leave the ramp unchanged, and Noise 0 adds
        /// no jitter.
        /// </summary>
        public float Contrast = 0.5f;
        public float Brightness = 0.5f;
        public float Gamma = 0.5f;
        public float HighCutOff = 1.0f;
        public float LowCutOff = 0.0f;
        public float Noise = 0.0f;
        /// <summary>
        /// Created on the first fade and reused afterwards.
        /// </summary>
        Sprite m_fadeSprite = null;

        // Contineous update
        public ArrayList UpdateList = new ArrayList();
        public int UpdateRate = 50;    // 50 Hz update rate

		// Constructor
		public Graphics()
        {
            m_MasterThread = Thread.CurrentThread;
            m_Thread = new Thread(new ThreadStart(ThreadFunction));
            m_Thread.Start();
            // The caller suspends itself here and is resumed by the window thread once the device
            // has been created.
            m_MasterThread.Suspend();
            // Waits a further second after being resumed before starting the update thread.
            Thread.Sleep(1000);

            // Create update thread
            m_UpdateThread = new Thread(new ThreadStart(UpdateThreadFunction));
            // The update thread only starts the timer and returns; ticks then arrive on
            // thread-pool threads.
            m_UpdateThread.Start();
        }

        /// <summary>
        /// Full-screen variant: the back buffer gets the given size, and the update thread starts
        /// without the extra one-second wait.
        /// </summary>
        public Graphics(int width, int height)
        {
            m_FullScreen = true;
            m_Width = width;
            m_Height = height;
            m_MasterThread = Thread.CurrentThread;
            m_Thread = new Thread(new ThreadStart(ThreadFunction));
            m_Thread.Start();
            m_MasterThread.Suspend();

            // Create update thread
            m_UpdateThread = new Thread(new ThreadStart(UpdateThreadFunction));
            m_UpdateThread.Start();
        }

		// Methods
		private void Validate()
		{
		}

        public void Begin()
        {
			Validate();

            m_Thread.Suspend();

			if (D3D_Device == null)
				return;

			// Back-buffer scene: End will call EndScene on the device.
			m_CurrentRT = null;

			D3D_Device.BeginScene();
            Width = D3D_Device.Viewport.Width;
            Height = D3D_Device.Viewport.Height;
        }

		/// <summary>
		/// A null rt behaves like Begin(). Otherwise drawing goes through the target's
		/// RenderToSurface and Width/Height become its size, so sprites updated inside the scene
		/// fill the target; with a 256 target, XPos 0.5 maps to pixel 128.
		/// </summary>
		public void Begin(RenderTarget rt)
		{
			Validate();

            m_Thread.Suspend();

			if (D3D_Device == null)
				return;

			m_CurrentRT = rt;

			if (rt == null)
			{
				D3D_Device.BeginScene();
				Width = D3D_Device.Viewport.Width;
				Height = D3D_Device.Viewport.Height;
			}
			else
			{
				rt.Begin();
				Width = rt.Width;
				Height = rt.Height;
			}
        }

        /// <summary>
        /// Restores Width/Height to the back-buffer viewport so later UpdateShape calls outside a
        /// target scale to the screen again, then lets the window thread run.
        /// </summary>
        public void End()
        {
			if (D3D_Device == null)
				return;

			if (m_CurrentRT == null)
			{
				D3D_Device.EndScene();
			}
			else
			{
				m_CurrentRT.End();
			}

			m_CurrentRT = null;

            Width = D3D_Device.Viewport.Width;
            Height = D3D_Device.Viewport.Height;

            m_Thread.Resume();
        }

        /// <summary>
        /// Flips the back buffer. If the window thread is then found suspended, it is resumed, and
        /// the calling thread suspends itself and, once resumed, throws to leave the caller's loop.
        /// </summary>
        public void Present()
        {
			Validate();

			if (D3D_Device == null)
				return;

			D3D_Device.Present();

            if (m_Thread.ThreadState == ThreadState.Suspended)
            {
                m_Thread.Resume();
                m_MasterThread.Suspend();
                throw new Exception("Application terminated");
            }
        }

        public void ClearRenderTarget()
        {
            Validate();

            if (D3D_Device == null)
                return;

            // Clears colour to black, depth to 1.0 and stencil to 0 on whatever target is current.
            D3D_Device.Clear(ClearFlags.Target | ClearFlags.ZBuffer, System.Drawing.Color.Black, 1.0f, 0);
        }

        public void ClearRenderTarget(System.Drawing.Color color)
        {
			Validate();

			if (D3D_Device == null)
				return;

			D3D_Device.Clear(ClearFlags.Target | ClearFlags.ZBuffer, color.ToArgb(), 1.0f, 0);
        }

		public void ClearRenderTarget(int r, int g, int b)
		{
            // Color.FromArgb throws for components outside 0..255, before the device check.
            Color color = Color.FromArgb(r, g, b);
			Validate();

			if (D3D_Device == null)
				return;

			D3D_Device.Clear(ClearFlags.Target | ClearFlags.ZBuffer, color.ToArgb(), 1.0f, 0);
        }


        public void UpdateGamma()
        {
            Validate();

            Random random = new Random();

            GammaRamp Ramp = new GammaRamp();

			// A Contrast of 1 would divide by zero in Contrast/(1−Contrast), so it is capped just
			// below 1 and the field keeps the capped value.
			if (Contrast >= 1.0)
				Contrast = 0.9999f;

            int pos = 0;
            for (int i = 0; i < 256; i++)
            {
                // pos runs 0, 256, … 65280. Contrast/(1−Contrast) is the slope around mid-level
                // 32767, Brightness shifts the ramp by 2·(Brightness−0.5)·65536, and Noise adds
                // per-entry jitter up to ±Noise·65536. The defaults give level = pos, an identity
                // ramp. Contrast 0.75 gives slope 3, so entry 0 computes −65534 and clamps to 0.
                int level = (int) ((pos-32767) * (Contrast/(1-Contrast)) + 32767 + 2 * (Brightness-0.5) * 65536 + (random.NextDouble()-0.5) * 2 * 65536 * Noise);
                if (level < 0)
                    level = 0;
                if (level > 65535)
                    level = 65535;
                // In an unchecked context the cast keeps the low 16 bits, so levels above 32767
                // are stored as negative shorts with the same bit pattern; 65535 becomes −1.
                m_RedRamp[i] = (short) level;
                m_GreenRamp[i] = (short) level;
                m_BlueRamp[i] = (short) level;
                pos += 256;
            }

            Ramp.SetRed(m_RedRamp);
            Ramp.SetGreen(m_GreenRamp);
            Ramp.SetBlue(m_BlueRamp);
            // Applies the ramp to swap chain 0 without calibration.
            D3D_Device.SetGammaRamp(0, false, Ramp);
        }

		/// <summary>
		/// BlurX goes from src into res, then BlurY goes from res back into src, so the finished
		/// blur lands in src and res serves as scratch.
		/// </summary>
		public void Blur(RenderTarget src, RenderTarget res, Sprite srcSprite, Sprite resSprite, int amount, float step, float intensity)
		{
            BlurX(src, res, srcSprite, resSprite, amount, step, intensity);
            BlurY(res, src, resSprite, srcSprite, amount, step, intensity);
        }

        public void BlurY(RenderTarget src, RenderTarget res, Sprite srcSprite, Sprite resSprite, int amount, float step, float intensity)
        {
			// Same as BlurX along Y; see BlurX for the recurrence, the centring offset and the
			// pass order.
			int d1 = 1;
            int d = 1;
            for (int i = 0; i < 2 * amount - 2; i += 2)
            {
                d1 += d;
                d += d1;
            }

            srcSprite.XPos = 0.5f;
            srcSprite.YPos = 0.5f;
            srcSprite.Width = 1.0f;
            srcSprite.Height = 1.0f;
            srcSprite.Angle = 0.0f;

            srcSprite.BlendMode = SpriteBlend.Add;
            srcSprite.Intensity = intensity / d;

            resSprite.XPos = 0.5f;
            resSprite.YPos = 0.5f;
            resSprite.Width = 1.0f;
            resSprite.Height = 1.0f;
            resSprite.Angle = 0.0f;

			resSprite.BlendMode = SpriteBlend.Add;

			Begin(res);
			ClearRenderTarget();
			srcSprite.YPos = 0.5f - step * (d-1) * 0.5f;
			srcSprite.UpdateShape();
            srcSprite.Render();
            End();

			Begin(src);
			ClearRenderTarget();
            resSprite.YPos = 0.5f;
            resSprite.UpdateShape();
            resSprite.Render();
            End();

			d1 = 1;
            d = 1;
			srcSprite.Intensity = 1.0f;
            for (int i = 0; i < 2 * amount - 2; i += 2)
            {
				Begin(src);
				resSprite.YPos = 0.5f + step * d1;
				resSprite.UpdateShape();
                resSprite.Render();
                End();
				d1 = d1 + d;

				Begin(res);
				srcSprite.YPos = 0.5f + step * d;
				srcSprite.UpdateShape();
				srcSprite.Render();
				End();
                d = d + d1;
            }
        }

        public void BlurX(RenderTarget src, RenderTarget res, Sprite srcSprite, Sprite resSprite, int amount, float step, float intensity)
        {
            int d1 = 1;
            int d = 1;
            // Precomputes the final d from the same recurrence the draw loop follows, starting at
            // d1=1, d=1 with d1 += d then d += d1. amount 1 gives d 1, amount 2 gives 3 and amount
            // 3 gives 8. The first copy is drawn at intensity/d.
            for (int i = 0; i < 2 * amount - 2; i += 2)
            {
                d1 += d;
                d += d1;
            }

            srcSprite.XPos = 0.5f;
            srcSprite.YPos = 0.5f;
            srcSprite.Width = 1.0f;
            srcSprite.Height = 1.0f;
            srcSprite.Angle = 0.0f;

            srcSprite.BlendMode = SpriteBlend.Add;
            srcSprite.Intensity = intensity / d;

            resSprite.XPos = 0.5f;
            resSprite.YPos = 0.5f;
            resSprite.Width = 1.0f;
            resSprite.Height = 1.0f;
            resSprite.Angle = 0.0f;

			resSprite.BlendMode = SpriteBlend.Add;

			Begin(res);
			ClearRenderTarget();
			// Pre-shifts left by half the total offset the loop will add. For amount 3 the loop
			// shifts by 1, 1, 2 and 3 steps, a total of 7 = d−1, so this start at −3.5 steps
			// centres the result.
			srcSprite.XPos = 0.5f - step * (d-1) * 0.5f;
			srcSprite.UpdateShape();
            srcSprite.Render();
            End();

			Begin(src);
			ClearRenderTarget();
            // Copies res back into src at resSprite's current Intensity, which this method does
            // not set.
            resSprite.XPos = 0.5f;
            resSprite.UpdateShape();
            resSprite.Render();
            End();

			d1 = 1;
            d = 1;
			// From here each pass adds one target into the other with Add blending and no
			// clearing, shifted by the running d1 or d. The last pass draws into res when amount
			// is at least 2.
			srcSprite.Intensity = 1.0f;
            for (int i = 0; i < 2 * amount - 2; i += 2)
            {
				Begin(src);
				resSprite.XPos = 0.5f + step * d1;
				resSprite.UpdateShape();
                resSprite.Render();
                End();
				d1 = d1 + d;

				Begin(res);
				srcSprite.XPos = 0.5f + step * d;
				srcSprite.UpdateShape();
				srcSprite.Render();
				End();
                d = d + d1;
            }
        }

        /// <summary>
        /// Same ping-pong as BlurX, but with no initial offset. Each pass scales both sprites'
        /// Width and Height to 1 + step·d1 or 1 + step·d about the centre instead of shifting, and
        /// the sprites keep the last enlarged size.
        /// </summary>
        public void ZoomBlur(RenderTarget src, RenderTarget res, Sprite srcSprite, Sprite resSprite, int amount, float step, float intensity)
		{
            int d1 = 1;
            int d = 1;
            for (int i = 0; i < 2 * amount - 2; i += 2)
            {
                d1 += d;
                d += d1;
            }


            srcSprite.XPos = 0.5f;
            srcSprite.YPos = 0.5f;
            srcSprite.Width = 1.0f;
            srcSprite.Height = 1.0f;
            srcSprite.Angle = 0.0f;

            srcSprite.BlendMode = SpriteBlend.Add;
            srcSprite.Intensity = intensity / d;

            resSprite.XPos = 0.5f;
            resSprite.YPos = 0.5f;
            resSprite.Width = 1.0f;
            resSprite.Height = 1.0f;
            resSprite.Angle = 0.0f;

			resSprite.BlendMode = SpriteBlend.Add;

			Begin(res);
			ClearRenderTarget();
			srcSprite.XPos = 0.5f;
			srcSprite.UpdateShape();
			srcSprite.Render();
			End();

			Begin(src);
			ClearRenderTarget();
            resSprite.XPos = 0.5f;
            resSprite.UpdateShape();
            resSprite.Render();
            End();

			d1 = 1;
            d = 1;
			srcSprite.Intensity = 1.0f;
            for (int i = 0; i < 2 * amount - 2; i += 2)
            {
				Begin(src);
				resSprite.Height = 1.0f + step * d1;
				resSprite.Width = 1.0f + step * d1;
				resSprite.UpdateShape();
                resSprite.Render();
                End();
				d1 = d1 + d;

				Begin(res);
				srcSprite.Height = 1.0f + step * d;
				srcSprite.Width = 1.0f + step * d;
				srcSprite.UpdateShape();
				srcSprite.Render();
				End();
                d = d + d1;
            }
        }

        /// <summary>
        /// Same ping-pong, but each pass sets Angle to step·d1 or step·d degrees. With step 2 and
        /// amount 3 the passes rotate by 2, 2, 4 and 6 degrees, and the sprites keep the last
        /// angle.
        /// </summary>
        public void RadialBlur(RenderTarget src, RenderTarget res, Sprite srcSprite, Sprite resSprite, int amount, float step, float intensity)
        {
            int d1 = 1;
            int d = 1;
            for (int i = 0; i < 2 * amount - 2; i += 2)
            {
                d1 += d;
                d += d1;
            }


            srcSprite.XPos = 0.5f;
            srcSprite.YPos = 0.5f;
            srcSprite.Width = 1.0f;
            srcSprite.Height = 1.0f;
            srcSprite.Angle = 0.0f;

            srcSprite.BlendMode = SpriteBlend.Add;
            srcSprite.Intensity = intensity / d;

            resSprite.XPos = 0.5f;
            resSprite.YPos = 0.5f;
            resSprite.Width = 1.0f;
            resSprite.Height = 1.0f;
            resSprite.Angle = 0.0f;

			resSprite.BlendMode = SpriteBlend.Add;

			Begin(res);
			ClearRenderTarget();
			srcSprite.XPos = 0.5f;
			srcSprite.UpdateShape();
			srcSprite.Render();
			End();

			Begin(src);
			ClearRenderTarget();
            resSprite.XPos = 0.5f;
            resSprite.UpdateShape();
            resSprite.Render();
            End();

			d1 = 1;
            d = 1;
			srcSprite.Intensity = 1.0f;
            for (int i = 0; i < 2 * amount - 2; i += 2)
            {
				Begin(src);
				resSprite.Angle = step * d1;
				resSprite.UpdateShape();
                resSprite.Render();
                End();
				d1 = d1 + d;

				Begin(res);
				srcSprite.Angle = step * d;
				srcSprite.UpdateShape();
				srcSprite.Render();
				End();
                d = d + d1;
            }
        }

        /// <summary>
        /// Draws a full-target sprite with Add blending at the given level, so it must run inside a
        /// Begin/End scene; Point filtering is set for this quad.
        /// </summary>
        public void FadeUp(float level)
        {
            if (m_fadeSprite == null)
            {
                m_fadeSprite = new Sprite();
            }

            m_fadeSprite.BlendMode = SpriteBlend.Add;
            m_fadeSprite.Intensity = level;
            m_fadeSprite.XPos = 0.5f;
            m_fadeSprite.YPos = 0.5f;
            m_fadeSprite.Width = 1.0f;
            m_fadeSprite.Height = 1.0f;
            m_fadeSprite.Filter = SpriteFilter.Point;
            m_fadeSprite.UpdateShape();
            m_fadeSprite.Render();
        }

        /// <summary>
        /// Multiplies what is already drawn by the sprite at intensity 1 − level, so level 0 draws
        /// at intensity 1 and level 1 at 0.
        /// </summary>
        public void FadeDown(float level)
        {
            if (m_fadeSprite == null)
            {
                m_fadeSprite = new Sprite();
            }

            m_fadeSprite.BlendMode = SpriteBlend.Mul;
            m_fadeSprite.Intensity = 1.0f - level;
            m_fadeSprite.XPos = 0.5f;
            m_fadeSprite.YPos = 0.5f;
            m_fadeSprite.Width = 1.0f;
            m_fadeSprite.Height = 1.0f;
            m_fadeSprite.Filter = SpriteFilter.Point;
            m_fadeSprite.UpdateShape();
            m_fadeSprite.Render();
        }

		/// <summary>
		/// Window thread: shows an 800x700 form, hides the cursor, creates the device for it and
		/// then runs the message loop until the form closes.
		/// </summary>
		private void ThreadFunction()
		{
			m_Window = new Form();
			m_Window.StartPosition = FormStartPosition.CenterScreen;
			m_Window.Size = new Size(800, 700);
			m_Window.Text = "Scriptable Graphics Engine";
			Cursor.Hide();
			m_Window.KeyDown += new KeyEventHandler(this.Window_KeyDown);
			m_Window.Show();

			// Create the D3D stuff.
			PresentParameters PresentParams = new PresentParameters();

			// Full screen: three back buffers at the requested size, presented once per vertical
			// retrace, with 24-bit depth and stencil.
			if (m_FullScreen == true)
			{
				PresentParams.Windowed = false;
                PresentParams.BackBufferCount = 3;
                PresentParams.SwapEffect = SwapEffect.Flip;
                PresentParams.PresentationInterval = PresentInterval.One;
                PresentParams.EnableAutoDepthStencil = true;
				PresentParams.AutoDepthStencilFormat = DepthFormat.D24S8;
                PresentParams.BackBufferWidth = m_Width;
                PresentParams.BackBufferHeight = m_Height;
				PresentParams.BackBufferFormat = Format.A8R8G8B8;
                PresentParams.PresentFlag = 0;
			}
			else
			{
				// Windowed: one back buffer sized from the window, presented immediately, with
				// 16-bit depth.
				PresentParams.Windowed = true;
                PresentParams.BackBufferCount = 1;
				PresentParams.SwapEffect = SwapEffect.Flip;
                PresentParams.PresentationInterval = PresentInterval.Immediate;
				PresentParams.EnableAutoDepthStencil = true;
				PresentParams.AutoDepthStencilFormat = DepthFormat.D16;
			}

			// MultiThreaded because the device is created on this thread but drawn to from the
			// caller's thread.
			D3D_Device = new Device(0, DeviceType.Hardware, m_Window.Handle, CreateFlags.MixedVertexProcessing | CreateFlags.MultiThreaded, PresentParams);

			// Clear the backbuffer to black.
			D3D_Device.BeginScene();
            D3D_Device.Clear(ClearFlags.Target | ClearFlags.ZBuffer, Color.Black, 1.0f, 0);
			D3D_Device.EndScene();
			D3D_Device.Present();

			// Linear filtering is set for sampler 0 only; stage 1 keeps the device defaults.
			D3D_Device.SamplerState[0].MagFilter = TextureFilter.Linear;
			D3D_Device.SamplerState[0].MinFilter = TextureFilter.Linear;
			D3D_Device.SamplerState[0].MipFilter = TextureFilter.Linear;

			Width = D3D_Device.Viewport.Width;
			Height = D3D_Device.Viewport.Height;

			m_AppStatus = 0;

            // Device ready: lets the constructor's thread continue.
            m_MasterThread.Resume();
            // Every way out of the message loop, including an exception or the
            // ThreadAbortException from StopThread, ends in the catch below.
            try
            {
                Application.Run(m_Window);
                // A window closed by the user ends the run the same way.
                throw new System.Exception("Window closed");
            }
            catch (System.Exception)
            {
                if (D3D_Device != null)
                {
                    try
                    {
                        // Disposal errors are ignored; the static is nulled regardless so other
                        // calls see the device as gone.
                        D3D_Device.EvictManagedResources();
                        D3D_Device.Dispose();
                    }
                    catch (System.Exception)
                    {
                    }
                    D3D_Device = null;
                }
                Running = false;

                Application.ExitThread();
            }
        }

        private void Window_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Any key requests a stop, not a particular one.
            Running = false;
        }

        public void StopThread()
        {
            // Each thread is aborted and then joined. The timer is stopped separately because its
            // Elapsed events run on thread-pool threads rather than on the update thread.
            m_Thread.Abort();
            m_Thread.Join();
            m_UpdateThread.Abort();
            m_UpdateThread.Join();
            m_UpdateTimer.Stop();
        }

        private void UpdateThreadFunction()
        {
            // Create timer in this thread
            m_UpdateTimer = new System.Timers.Timer(UpdateRate);
            m_UpdateTimer.Elapsed += new ElapsedEventHandler(UpdateTimer_Elapsed);
            // The constructor argument is read as milliseconds and is replaced at once by
            // 1000/UpdateRate, so 50 Hz gives 20 ms. UpdateRate must be positive, because the
            // Timer rejects zero and infinite intervals.
            m_UpdateTimer.Interval = 1000.0 / UpdateRate;
            m_UpdateTimer.Start();
        }

        private void UpdateTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Each enabled item gets the scheduler's time minus its own offset. UpdateList must
            // not change while this loop runs, or the enumerator throws.
            foreach (ContineousUpdate cu in UpdateList)
            {
                if (cu.IsEnabled())
                {
                    cu.Update(cu.GetScheduler().GetTimeInBpms() - cu.GetOffset());
                }
            }

            // A changed UpdateRate takes effect from the next tick.
            if (1000.0 / UpdateRate != m_UpdateTimer.Interval)
            {
                m_UpdateTimer.Interval = 1000.0 / UpdateRate;
            }
       }
	} // class Graphics
} // namespace GraphicsEngine
