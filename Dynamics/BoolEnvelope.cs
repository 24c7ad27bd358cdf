/*
 * Step-wise boolean signal: keys, shifted by a fixed time offset, are appended to a list, and Eval
 * returns the value in force at a given time.
 */
using System.Collections;

namespace Dynamics
{
	public interface BoolGenerator
	{
		bool GetValue(float time);
	}

	public class BoolEnvelope
	{
		ArrayList m_KeyValueList;
		float m_TimeOffset;


		public BoolEnvelope(bool initial, float timeOffset)
		{
			m_TimeOffset = timeOffset;
			m_KeyValueList = new ArrayList();

			KeyValue val = new KeyValue(timeOffset, initial);
			m_KeyValueList.Add(val);

		}

		public void AddKey(float time, bool val)
		{
			// Keys must be added in ascending time, because Eval stops at the first key later than
			// the queried time.
			KeyValue key = new KeyValue(time + m_TimeOffset, val);
			m_KeyValueList.Add(key);

		}

		public bool Eval(float time)
		{
			// The value of the last key reached by time; before the first key, the initial value.
			bool result = ((KeyValue) m_KeyValueList[0]).val;
			for(int i=0; i<m_KeyValueList.Count; i++)
			{
				KeyValue val = (KeyValue) m_KeyValueList[i];
				// A key whose time equals the queried time counts as reached, so with offset 0,
				// AddKey(1,true) makes Eval(1) true.
				if (val.Time > time)
					return result;
				result = val.val;

			}

			return result;

		}

		struct KeyValue
		{
			public float Time;
			public bool val;
			public KeyValue(float time, bool val)
			{
				this.Time = time;
				this.val = val;
			}
		}

	}
}
