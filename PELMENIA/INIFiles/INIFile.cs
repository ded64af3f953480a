/*
 * Reads and writes typed values in one section of an INI file through the Windows profile-string
 * API. Every accessor goes through ReadString or WriteString, using CurrentSection and the file
 * name fixed at construction. The typed methods format and parse around those two and fall back to
 * the caller's default when a value is missing or does not parse. The existence flag is taken once
 * in the constructor and is not refreshed after writes.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.IO;
using System.Globalization;
using drarorio;

namespace INIFiles
{
	public class INIFile
	{
		private readonly string m_ini_filename;
		private readonly bool m_ini_file_exist;
		private string m_curr_section;

		public INIFile(string ini_filename, string current_section)
		{
			m_ini_filename = ini_filename;
			CurrentSection = current_section;
			m_ini_file_exist = File.Exists(m_ini_filename);
		}

		public bool INIFileExist
		{
			get { return m_ini_file_exist; }
		}

		public string CurrentSection
		{
			get
			{
				return m_curr_section;
			}
			set
			{
				// A null or empty section name falls back to a fixed section name.
				if (String.IsNullOrEmpty(value))
				{
					m_curr_section = "default_section";
					return;
				}
				m_curr_section = value;
			}
		}

		public bool IsKey(string key)
		{
			// A key counts as present when reading it with this sentinel default returns something
			// else, so a stored value equal to the sentinel reads as absent.
			const string undefined = "__EMPTY__";
			string str = ReadString(key, undefined);

			return (str != undefined);
		}

		[DllImport("kernel32.dll")]
		private static extern int WritePrivateProfileString(string section, string key, string val, string fn);

		[DllImport("kernel32.dll")]
		private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string fn);

		private readonly byte[] m_xor_key = new byte[] { 0, 0, 0, 0, 0, 0, 0, 0 };

		public bool DeleteKey(string key)
		{
			// A null value makes WritePrivateProfileString remove the key.
			return WriteString(key, null);
		}

		public bool WriteString(string key, string value)
		{
			if (WritePrivateProfileString(CurrentSection, key, value, m_ini_filename) != 0)
				return true;
			return false;
		}

		public string ReadString(string key, string default_value)
		{
			// Longer values come back cut short, because the buffer holds 1024 characters
			// including the terminator.
			StringBuilder ret_value = new StringBuilder(1024);
			GetPrivateProfileString(CurrentSection, key, default_value, ret_value, ret_value.Capacity, m_ini_filename);
			return ret_value.ToString();
		}

		public bool WriteInt(string key, int value)
		{
			return WriteString(key, String.Format("{0}", value));
		}

		public int ReadInt(string key, int default_value)
		{
			int result;

			// Stored text that is not an integer, e.g. "12a", yields the default.
			if (Int32.TryParse(ReadString(key, default_value.ToString()), out result))
				return result;

			return default_value;
		}
		public bool WriteDouble(string key, double value)
		{
			// Invariant culture on both write and read keeps '.' as the decimal point, e.g. 2.5 is
			// stored as "2.5" whatever the locale.
			return WriteString(key, String.Format(CultureInfo.InvariantCulture, "{0}", value));
		}

		public double ReadDouble(string key, double default_value)
		{
			double result;
			if (Double.TryParse(ReadString(key, default_value.ToString(CultureInfo.InvariantCulture)),
							NumberStyles.Float, CultureInfo.InvariantCulture, out result))
				return result;

			return default_value;
		}

		public bool WriteBool(string key, bool value)
        {
            return WriteInt(key, value ? 1 : 0);
        }

		public bool ReadBool(string key, bool default_value)
		{
			int retvalue = ReadInt(key, default_value ? 1 : 0);

			// Only 0 and 1 map to a bool; any other stored number, e.g. 2, yields the default.
			switch (retvalue)
			{
				case 0:
					return false;
				case 1:
					return true;
				default:
					return default_value;
			}
		}

		public bool WriteSecureString(string key, string value)
		{
			return WriteString(key, secure_transform.to_secure(value));
		}

		public string ReadSecureString(string key, string default_value)
		{
			// Because the read default is null, both a missing key and an empty value return
			// default_value without going through to_unsecure.
			string result = ReadString(key, null);

			if (String.IsNullOrEmpty(result))
				return default_value;

			return secure_transform.to_unsecure(result);
		}
		public bool WriteDateTime(string key, DateTime value)
		{
			return WriteString(key, value.ToString("dd.MM.yyyy_HH.mm.ss"));
		}

		public DateTime ReadDateTime(string key, DateTime default_value)
		{
			string date_time_str = ReadString(key, default_value.ToString("dd.MM.yyyy_HH.mm.ss"));
			DateTime	date_time;

			// Parsing uses the same fixed pattern as WriteDateTime, and any other text yields the
			// default.
			if (DateTime.TryParseExact(date_time_str, "dd.MM.yyyy_HH.mm.ss", CultureInfo.InvariantCulture,
							DateTimeStyles.None, out date_time))
				return date_time;

			return default_value;
		}
	}
}
