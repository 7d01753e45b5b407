using System.Diagnostics;

namespace CytaRo
{
	/// <summary>
	/// Lets every trace event through except the one with id 9.
	/// </summary>
	public class Warning9Filter : TraceFilter
	{
		public override bool ShouldTrace(TraceEventCache cache, string source, TraceEventType eventType, int id,
			string formatOrMessage, object[] args, object data1, object[] data)
		{
			return id != 9;
		}
	}
}
