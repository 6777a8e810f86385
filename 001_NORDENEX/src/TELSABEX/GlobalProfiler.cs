using System;
using System.Collections.Generic;

namespace TELSABEX
{
	/// <summary>
	/// Allows multiple timers to be used simulatenously for different unrelated
	/// subroutines to profile how much time operations take up.
	/// </summary>
	internal static class GlobalProfiler
	{
		/// <summary>
		/// Accumulated totals per label; GetTime throws for a label never stopped.
		/// </summary>
		private static Dictionary<string, TimeSpan> s_times = new Dictionary<string,TimeSpan>();
		/// <summary>
		/// Start overwrites the previous start, so nested Starts on one label time only from the
		/// latest call.
		/// </summary>
		private static Dictionary<string, DateTime> s_dates = new Dictionary<string,DateTime>();

		/// <summary>
		/// Gets the amount of time spent on a time label
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		public static TimeSpan GetTime(string name)
		{
			return s_times[name];
		}

		/// <summary>
		/// Starts timing for a particular time label.
		/// </summary>
		/// <param name="name"></param>
		public static void Start(string name)
		{
			s_dates[ name ] = DateTime.Now;
		}

		/// <summary>
		/// Stops timing for a particular time label and adds it to its
		/// total amount of time measured if the time label has previously
		/// been used. Otherwise, it creates the time label and sets its
		/// amount to the time elapsed since Start was called.
		/// </summary>
		/// <param name="name"></param>
		public static void Stop(string name)
		{
			if ( !s_times.ContainsKey( name ) )
				s_times[ name ] = new TimeSpan();

			// time taken = diff between now and when name was started
			s_times[ name ] += DateTime.Now - s_dates[ name ];
		}
	}
}
