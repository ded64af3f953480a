using System;
using System.Text;

namespace drarorio
{
	/// <summary>
	/// How passwords are kept in the INI file: Base64 of the UTF-8 bytes. A plain reversible text
	/// encoding (no key, no cipher) that keeps any character safe in an INI value.
	/// </summary>
	public static class secure_transform
	{
		public static string to_secure(string value)
		{
			return Convert.ToBase64String(Encoding.UTF8.GetBytes(value));
		}

		public static string to_unsecure(string value)
		{
			return Encoding.UTF8.GetString(Convert.FromBase64String(value));
		}
	}
}
