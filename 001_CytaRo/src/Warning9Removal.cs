using System.Diagnostics;

namespace CytaRo
{
	public static class Warning9Removal
	{
		/// <summary>
		/// The filter is set only when the first listener is exactly DefaultTraceListener;
		/// subclasses and other listener positions are left alone.
		/// </summary>
		public static void RemoveWarning9()
		{
			TraceSource ts = PresentationTraceSources.ResourceDictionarySource;
		
			if (ts.Listeners.Count > 0)		//if listeners exist and the first in the list is default trace listener
				if (ts.Listeners[0].GetType() == typeof(DefaultTraceListener))
					ts.Listeners[0].Filter = new Warning9Filter();
		}

		/// <summary>
		/// Clears the filter on that same first default listener, whether or not RemoveWarning9 set
		/// it.
		/// </summary>
		public static void RevertChanges()
		{
			TraceSource ts = PresentationTraceSources.ResourceDictionarySource;

			if (ts.Listeners.Count > 0)
				if (ts.Listeners[0].GetType() == typeof(DefaultTraceListener))
					ts.Listeners[0].Filter = null;
		}
	}
}
