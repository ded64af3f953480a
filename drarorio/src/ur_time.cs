using System;

namespace drarorio
{
	/// <summary>
	/// The device's own time count (UR time): whole seconds since 2000-01-01T00:00:00Z.
	/// </summary>
	public static class ur_time
	{
		private static readonly DateTime epoch = new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		/// <summary> UR time of 2008-01-01T00:00:00Z; earlier time stamps are not valid. </summary>
		public const uint MIN_UR_CORRECT_TIME = 252460800;

		/// <summary> A time before the epoch gives 0. </summary>
		public static uint UTCDateTimeToURTime(DateTime utc_time)
		{
			if (utc_time <= epoch)
				return 0;
			return (uint)((utc_time.Ticks - epoch.Ticks) / TimeSpan.TicksPerSecond);
		}

		public static DateTime URTimeToUTCDateTime(uint ur_time)
		{
			return epoch.AddSeconds(ur_time);
		}
	}
}
