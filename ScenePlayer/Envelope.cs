namespace ScenePlayer
{
	/// <summary>
	/// Summary description for Envelope.
	/// </summary>
	public class Envelope
	{
        private int m_KeyCount;
		private EnvelopeKey[]	m_Keys;

        public Envelope ()
        {
            m_KeyCount = 0;
        }

		public Envelope (int keys, float[] values)
		{
			m_KeyCount = keys;
			// get the number of keys, and bust out the list...
			m_Keys = new EnvelopeKey [m_KeyCount];

			// initialize the list of values
			for (int i=0; i<m_KeyCount; i++)
			{
				m_Keys[i] = new EnvelopeKey ();
				// Key layout per 9 floats: value, time, span type, then P1 to P6.
				m_Keys[i].SetValues (values[i*9 + 0],	// keyval
										values[i*9 + 1],	// keytime
										(int)values[i*9 + 2],   // key parameters, types
										values[i*9 + 3], values[i*9 + 4], values[i*9 + 5],
										values[i*9 + 6], values[i*9 + 7], values[i*9 + 8]);
			}
		}

		public float Evaluate (float time)
		{
			// if 0 keys and someon requests a value then..., oh well, just return `0' I guess
            if (m_KeyCount > 0)
            {
                // Before the first key the first value is held; after the last key the last value
                // is returned, so curves are clamped at both ends.
                if (m_Keys [0].Time > time)
                    return m_Keys [0].Value;

                for (int i=0; i<m_KeyCount-1; i++)
                {
                    // Finds the span with Time[i] <= time < Time[i+1]; keys must be sorted by
                    // time, and two keys with equal time never match.
                    if ((m_Keys[i].Time <= time) && (m_Keys[i+1].Time > time))
                    {
                        // interpolate...
                        if (m_Keys[i].SpanType == 0)
                        {
                            // bezzy
                            float   u = time - m_Keys[i].Time;
                            float   delta = m_Keys[i+1].Time - m_Keys[i].Time;
                            u /= delta; // 0-1 lerping factor
                            // Hermite basis on u in 0..1; at u = 0.5, h1 = h2 = 0.5, h3 = 0.125,
                            // h4 = -0.125. P5 of the left key and P4 of the right key act as
                            // tangents.
                            float   h2 = -2*u*u*u + 3*u*u;
                            float   h1 = 1-h2;
                            float   h3 = u*u*u - 2*u*u + u;
                            float   h4 = u*u*u - u*u;

                            return m_Keys[i].Value*h1 + m_Keys[i+1].Value*h2 + 
                                m_Keys[i].P5 * h3 + m_Keys[i+1].P4 * h4;
                        }
                        else
                        {
                            // linear interpolation
                            float u = (time - m_Keys[i].Time);
                            float delta = m_Keys[i+1].Time - m_Keys[i].Time;
                            // Linear blend; at u = delta/4 the result is 0.75 of the left value
                            // plus 0.25 of the right.
                            return m_Keys[i].Value * (delta - u)/delta + m_Keys[i+1].Value * u/delta;
                        }
                    }
                }

                return m_Keys[m_KeyCount-1].Value;  // move past the end, return the last key
            }
            else
                return 0.0f;
		}
	}
}
