// Stand-in for the maker's BelsaTra.ExceptionHelper (not available): runs an action and logs,
// instead of throwing, any exception it raises.
using System;
using BelsaTra.Utils;

namespace BelsaTra
{
	public static class ExceptionHelper
	{
		public static void Execute(Action action)
		{
			try
			{
				action();
			}
			catch (Exception e)
			{
				Logger.Instance().WriteLog(LogLevels.llError, "Exception caught: " + e);
			}
		}
	}
}
