/*
 * Reads and writes key/value pairs in one INI file through the Win32 profile-string functions,
 * always against the section held in CurrentSection. Every typed accessor turns its value into
 * text and goes through WriteString or ReadString, so each call opens the file by name and the
 * object keeps none of its contents. Reads pass the caller's default down to the API, which hands
 * it back when the key is missing, and the typed readers fall back to the default again when the
 * text won't parse. File existence is checked once at construction and never refreshed.
 */
using System;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using drarorio;

namespace INIFiles
{
    public class INIFile
    {
        #region WinAPI

        [DllImport("kernel32.dll", EntryPoint = "WritePrivateProfileString")]
        private static extern int WritePrivateProfileString(string section, string key, string val, string fn);

        [DllImport("kernel32.dll", EntryPoint = "GetPrivateProfileString")]
        private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string fn);

        #endregion

        readonly string m_ini_filename;
        readonly bool m_ini_file_exist;
        string m_curr_section;
        readonly byte[] m_xor_key = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };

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
            get { return m_curr_section; }
            set
            {
                // A null or empty section becomes "default_section", so every call has a section
                // name to pass.
                if (string.IsNullOrEmpty(value))
                {
                    m_curr_section = "default_section";
                }
                else
                {
                    m_curr_section = value;
                }
            }
        }

        public bool IsKey(string key)
        {
            // The sentinel comes back only when the key is absent, so a key whose stored text is
            // exactly "__EMPTY__" also reads as missing.
            const string default_value = "__EMPTY__";

            string val = ReadString(key, default_value);

            return val != default_value;
        }

        public bool DeleteKey(string key)
        {
            // A null value makes WritePrivateProfileString remove the key from the current
            // section.
            return WriteString(key, null);
        }

        public bool WriteString(string key, string value)
        {
            // The API returns zero when the write fails.
            if (WritePrivateProfileString(CurrentSection, key, value, m_ini_filename) != 0)
                return true;

            return false;
        }

        public string ReadString(string key, string default_value)
        {
            // 1024 characters is the most a read returns; longer values come back cut to fit.
            var returnValue = new StringBuilder(1024);
            GetPrivateProfileString(CurrentSection, key, default_value, returnValue, returnValue.Capacity, m_ini_filename);
            return returnValue.ToString();
        }

        public bool WriteInt(string key, int value)
        {
            return WriteString(key, string.Format("{0}", value));
        }

        public int ReadInt(string key, int default_value)
        {
            int result;
            // The default goes in as text, so a missing key parses straight back to it; text that
            // isn't an integer also yields the default.
            if (int.TryParse(ReadString(key, default_value.ToString()), out result))
                return result;
            return default_value;
        }

        public bool WriteDouble(string key, double value)
        {
            // Invariant culture keeps '.' as the decimal point, e.g. 1.5 is stored as "1.5" on any
            // locale, which is what ReadDouble parses.
            return WriteString(key, string.Format(CultureInfo.InvariantCulture, "{0}", value));
        }

        public double ReadDouble(string key, double default_value)
        {
            double result;
            if (double.TryParse(ReadString(key, default_value.ToString(CultureInfo.InvariantCulture)), NumberStyles.Float, CultureInfo.InvariantCulture, out result))
                return result;
            return default_value;
        }

        public bool WriteBool(string key, bool value)
        {
            return WriteInt(key, (value) ? 1 : 0);
        }

        public bool ReadBool(string key, bool default_value)
        {
            int val = (default_value) ? 1 : 0;
            int res = ReadInt(key, val);
            // Only 0 and 1 map to a value; any other stored integer, e.g. 2, returns the default.
            switch (res)
            {
                case 0: return false;
                case 1: return true;
            }
            return default_value;
        }

        public bool WriteSecureString(string key, string value)
        {
            return WriteString(key, secure_transform.to_secure(value));
        }

        public string ReadSecureString(string key, string default_value)
        {
            string val = ReadString(key, null);
            // With a null default a missing key reads as empty, which returns default_value
            // without calling to_unsecure.
            if (string.IsNullOrEmpty(val)) return default_value;

            return secure_transform.to_unsecure(val);
        }

        public bool WriteDateTime(string key, DateTime value)
        {
            // The periods and the underscore are literal in this pattern, so ReadDateTime parses
            // the text back with the same pattern.
            return WriteString(key, value.ToString("dd.MM.yyyy_HH.mm.ss"));
        }

        public DateTime ReadDateTime(string key, DateTime default_value)
        {
            string val = ReadString(key, default_value.ToString("dd.MM.yyyy_HH.mm.ss"));

            DateTime result;
            if (DateTime.TryParseExact(val, "dd.MM.yyyy_HH.mm.ss", CultureInfo.InvariantCulture,
                                       DateTimeStyles.None, out result))
            {
                return result;
            }

            return default_value;
        }
    }
}
