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
			// Keys are stored with the time offset added and are never sorted, so Eval sees them
			// in insertion order.
			KeyValue key = new KeyValue(time + m_TimeOffset, val);
			m_KeyValueList.Add(key);

		}

		public bool Eval(float time)
		{
			// The last key is never examined; with only the initial key the result is always
			// false.
			for(int i=0; i<m_KeyValueList.Count-1; i++)
			{
				KeyValue val = (KeyValue) m_KeyValueList[i];
				if (val.Time > time)
					return val.val;


			}

			return false;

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
