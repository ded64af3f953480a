using System;
using System.Collections.Generic;

namespace PELMENIA
{
	/// <summary>
	/// List of zones.
	/// </summary>
	[Serializable]
	public class ZoneList : List<Zone>
	{
		/// <summary>
		/// Default constructor.
		/// </summary>
		public ZoneList()
		{
		}
	}
}
