using System;

namespace drarorio
{
	public class exception : Exception
	{
		public exception(string message)
			: base(message)
		{
		}

		protected exception(string message, Exception inner)
			: base(message, inner)
		{
		}
	}

	/// <summary>
	/// Image data that could not be decoded; data describes the source of the bytes.
	/// </summary>
	public class invalid_gfx_format_exception : exception
	{
		public readonly string data;

		public invalid_gfx_format_exception(string message, string data, Exception inner)
			: base(message, inner)
		{
			this.data = data;
		}
	}
}
