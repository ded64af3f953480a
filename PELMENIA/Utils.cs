/*
 * Collects general helpers used across the program: four-part version parsing and ordering,
 * coordinate text from radian values, DPI-based unit conversion, translated distance and duration
 * text, a bounded directory size check, server list persistence, a command-line switch test and
 * MD5 hex digests. RawSerialize copies marshalable structures to and from byte arrays by pinning
 * the buffer. ur02device_config keeps a device's log interval and two flags, with a text form that
 * round-trips through to_string and from_string. MapLoader maps a tile's block coordinates and
 * zoom to a quadrant-letter name and a PNG path in the map cache, then checks, loads or saves that
 * file.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Drawing;

namespace PELMENIA
{

    /// <summary>
    /// Version made of four integers, ordered lexicographically from major to revision, with value
    /// equality.
    /// </summary>
    public class SimpleVersion
    {
        int _majorVersion;
        int _minorVersion;
        int _buildNumber;
        int _revision;

        public SimpleVersion(String version)
        {
            if (version == null)
                throw new ArgumentNullException("version");

            char[] seperator = { '.' };
            // A count of 4 puts everything after the third dot into the last section, so
            // "1.2.3.4.5" leaves "4.5" for int.Parse, which then throws FormatException; "1.2.3"
            // gives only three sections and throws ArgumentException.
            String[] versionSections = version.Split(seperator, 4);
            if (versionSections.Length < 4)
                throw new ArgumentException();

            _majorVersion = int.Parse(versionSections[0]);
            _minorVersion = int.Parse(versionSections[1]);
            _buildNumber = int.Parse(versionSections[2]);
            _revision = int.Parse(versionSections[3]);
        }

        public SimpleVersion(Version version)
        {
            if (version == null)
                throw new ArgumentNullException("version");

            // System.Version reports -1 for Build and Revision when they were not given, and those
            // values are copied as they are.
            _majorVersion = version.Major;
            _minorVersion = version.Minor;
            _buildNumber = version.Build;
            _revision = version.Revision;
        }

        public static SimpleVersion GetCurrentAssemblyVersion()
        {
            return new SimpleVersion(System.Reflection.Assembly.GetExecutingAssembly().GetName().Version);
        }

        public static bool operator >(SimpleVersion lhs, SimpleVersion rhs)
        {
            if (lhs._majorVersion > rhs._majorVersion)
                return true;
            else if (lhs._majorVersion == rhs._majorVersion && lhs._minorVersion > rhs._minorVersion)
                return true;
            else if (lhs._majorVersion == rhs._majorVersion && lhs._minorVersion == rhs._minorVersion &&
                     lhs._buildNumber > rhs._buildNumber)
            {
                return true;
            }
            else if (lhs._majorVersion == rhs._majorVersion && lhs._minorVersion == rhs._minorVersion &&
                     lhs._buildNumber == rhs._buildNumber && lhs._revision > rhs._revision)
            {
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Mirror of operator &gt;: the first unequal part decides, and equal versions give false
        /// from both operators.
        /// </summary>
        public static bool operator <(SimpleVersion lhs, SimpleVersion rhs)
        {
            if (lhs._majorVersion < rhs._majorVersion)
                return true;
            else if (lhs._majorVersion == rhs._majorVersion && lhs._minorVersion < rhs._minorVersion)
                return true;
            else if (lhs._majorVersion == rhs._majorVersion && lhs._minorVersion == rhs._minorVersion &&
                lhs._buildNumber < rhs._buildNumber)
            {
                return true;
            }
            else if (lhs._majorVersion == rhs._majorVersion && lhs._minorVersion == rhs._minorVersion &&
                     lhs._buildNumber == rhs._buildNumber && lhs._revision < rhs._revision)
            {
                return true;
            }
            else
                return false;
        }

        public static bool operator >=(SimpleVersion lhs, SimpleVersion rhs)
        {
            // The ordering operators read fields directly, so a null operand throws
            // NullReferenceException there.
            return (lhs > rhs) || (lhs == rhs);
        }

        public static bool operator <=(SimpleVersion lhs, SimpleVersion rhs)
        {
            return (lhs < rhs) || (lhs == rhs);
        }

        /// <summary>
        /// ReferenceEquals is used instead of == so the check does not recurse into this operator;
        /// two nulls are equal, one null is not.
        /// </summary>
        public static bool operator ==(SimpleVersion lhs, SimpleVersion rhs)
        {
            if (ReferenceEquals(lhs, rhs))
                return true;
            if (ReferenceEquals(lhs, null) || ReferenceEquals(rhs, null))
                return false;
            return lhs._majorVersion == rhs._majorVersion && lhs._minorVersion == rhs._minorVersion &&
                lhs._buildNumber == rhs._buildNumber && lhs._revision == rhs._revision;
        }

        public static bool operator !=(SimpleVersion lhs, SimpleVersion rhs)
        {
            return !(lhs == rhs);
        }

        public override bool Equals(object other)
        {
            // The is test is false for null and other types, so Equals(null) returns false without
            // reaching the operator.
            return other is SimpleVersion && this == (SimpleVersion)other;
        }

        public override int GetHashCode()
        {
            // Equal versions give equal hash codes.
            unchecked
            {
                return ((_majorVersion * 397 ^ _minorVersion) * 397 ^ _buildNumber) * 397 ^ _revision;
            }
        }

        public override string ToString()
        {
            return string.Format("{0}.{1}.{2}.{3}", _majorVersion, _minorVersion, _buildNumber, _revision);;
        }

        /// <summary>
        /// The format receives major, minor, build and revision as arguments 0 to 3, so "{0}.{1}"
        /// gives "1.2" for version 1.2.3.4.
        /// </summary>
        public string ToString(string fmtStr0123)
        {
            return string.Format(fmtStr0123, _majorVersion, _minorVersion, _buildNumber, _revision); ;
        }
    }

    static public class Util
    {
        [DllImport("user32.dll")]
        static extern IntPtr GetDesktopWindow();

        /// <summary>
        /// The cast truncates toward zero and the fraction becomes minutes, so 12.5 gives 12
        /// degrees and 30.0 minutes.
        /// </summary>
        static public void DegToDegMin(double angle, ref Int32 deg, ref double min)
        {
            deg = (Int32)angle;
            angle = angle - deg;
            min = angle * 60.0d;
        }

        static public void DegToDegMinSec(double angle, ref Int32 deg, ref Int32 min, ref double sec)
        {
            deg = (Int32)angle;
            angle = angle - deg;
            // The whole fraction is turned into seconds before splitting, so 12.5125 gives 1845
            // seconds, then 30 minutes and 45 seconds.
            sec = angle * 3600.0d;
            min = (Int32)sec / 60;
            sec = sec % 60.0d;
        }

        static public string LatLonToString(string separator, PELMENIA.WGS84Point wgsPoint)
        {
            return LatLonToString(separator, wgsPoint.latitude, wgsPoint.longitude);
        }

        /// <summary>
        /// Takes latitude and longitude in radians and converts them with MapUtil.Rad2Deg; the
        /// hemisphere letter comes from the sign and the magnitude is formatted, and separator goes
        /// between the latitude and longitude parts.
        /// </summary>
        static public string LatLonToString(string separator, double lat, double lon)
        {
            lat = MapUtil.Rad2Deg(lat);
            lon = MapUtil.Rad2Deg(lon);
            char nsh = 'N';
            char ewh = 'E';

            if (lat < 0)
                nsh = 'S';
            if (lon < 0)
                ewh = 'W';

            lat = Math.Abs(lat);
            lon = Math.Abs(lon);

            Int32 latd = 0;
            Int32 lond = 0;
            Int32 latm = 0;
            Int32 lonm = 0;
            double lats = 0.0;
            double lons = 0.0;

            // When Program.MF is null the format is read from the "coord_fmt" INI key with 2 as
            // default; 0 is decimal degrees, 1 degrees with decimal minutes, and 2 or any other
            // value degrees, minutes and seconds.
            switch (Program.MF != null ? Program.MF.CoordFormat : Headers.INIFile.ReadInt("coord_fmt", 2))
            {
                case 0:
                    // Invariant culture keeps '.' as the decimal mark whatever the user's locale
                    // is.
                    return string.Format(CultureInfo.InvariantCulture, "{0} {1:f6}°{4}{2} {3:f6}°", nsh, lat, ewh, lon,
                        separator);
                case 1:
                    double latmin = 0.0;
                    double lonmin = 0.0;
                    DegToDegMin(lat, ref latd, ref latmin);
                    DegToDegMin(lon, ref lond, ref lonmin);
                    return string.Format(CultureInfo.InvariantCulture, "{0} {1}°{2:f4}'{6}{3} {4}°{5:f4}'", nsh, latd, latmin,
                        ewh, lond, lonmin, separator);
                case 2:
                default:
                    DegToDegMinSec(lat, ref latd, ref latm, ref lats);
                    DegToDegMinSec(lon, ref lond, ref lonm, ref lons);
                    // Latitude 12.5125 degrees north is written as N 12°30'45.00".
                    return string.Format(CultureInfo.InvariantCulture, "{0} {1}°{2:d2}'{3:f2}\"{8}{4} {5}°{6:d2}'{7:f2}\"", nsh, latd,
                        latm, lats, ewh, lond, lonm, lons, separator);
            }
        }

        /// <summary>
        /// Measured once when the class is first used; every later unit conversion uses this
        /// horizontal DPI.
        /// </summary>
        static int m_dpi = GetDPI();

        static public int GetStringWidth(string s, Control control)
        {
            int width = 0;
            // A Graphics object is created for the control on each call and disposed right away;
            // the measured width is truncated to whole pixels.
            using (Graphics gr = control.CreateGraphics())
            {
                width = (int)gr.MeasureString(s, control.Font).Width;
            }
            return width;
        }

        static public int GetStringWidth(string s, Control control, Font font)
        {
            int width = 0;
            using (Graphics gr = control.CreateGraphics())
            {
                width = (int)gr.MeasureString(s, font).Width;
            }
            return width;
        }

        static public int GetDPI()
        {
            int dpi = 0;
            // Reads the horizontal DPI through a Graphics object for the desktop window handle.
            using (Graphics gr = Graphics.FromHwnd(GetDesktopWindow()))
            {
                dpi = (int)gr.DpiX;
            }
            return dpi;
        }

        static public int MmToPixels(int mm)
        {
            // The integer product is divided as a double and rounded, so at 96 DPI 10 mm gives 960
            // / 25.4 = 37.8, rounded to 38.
            return (int)Math.Round(m_dpi*mm/25.4);
        }

        static public int PixelsToPoints(int pixels)
        {
            // Integer division truncates: at 96 DPI 100 pixels gives 7200 / 96 = 75 points.
            return pixels*72/m_dpi;
        }

        static public int PointsToPixels(int points)
        {
            // At 96 DPI 12 points gives 1152 / 72 = 16 pixels.
            return points*m_dpi/72;
        }

        static public string MetersToCorrectString(double distance)
        {
            // Fractional meters are dropped, so 12345.7 gives 12 km and 345 m, while 850 gives
            // only the meters part.
            int _d = (int)distance;
            int _k = _d/1000;
            int _m = _d%1000;

            if (_k != 0)
                return string.Format("{0} {1}. {2} {3}.", _k, Language.Translate("Kilometer"), _m, Language.Translate("Meter"));
            else
                return string.Format("{0} {1}.", _m, Language.Translate("Meter"));
        }

        static public string SecondsToCorrectString(uint sec)
        {
            // Splits into days, hours, minutes and seconds, so 90061 gives 1, 1, 1 and 1.
            uint d = sec/86400;
            uint h = (sec%86400)/3600;
            uint m = ((sec%86400)%3600)/60;
            uint s = ((sec%86400)%3600)%60;
            // When seconds are not shown, seconds from 30 up round the minute up, so a minute can
            // reach 60 without carrying into the hour, for example 7199 seconds gives 1 h 60 min.
            if (s > 29 && (d != 0 || h != 0))
                m++;
            string str_fmt = null;
            // Under a minute only seconds are shown, under an hour minutes and seconds, and beyond
            // that hours and minutes, with days added once there is at least one.
            if (d == 0 && h == 0 && m == 0)
            {
                str_fmt = "{3} " + Language.Translate("Second");
            }
            else if (d == 0 && h == 0)
            {
                str_fmt = "{2} " + Language.Translate("Minute") + " {3} " + Language.Translate("Second");
            }
            else if (d == 0)
            {
                str_fmt = "{1} " + Language.Translate("Hour") + " {2} " + Language.Translate("Minute");
            }
            else
            {
                str_fmt = "{0} " + Language.Translate("Day") + " {1} " + Language.Translate("Hour") + " {2} " + Language.Translate("Minute");
            }
            return string.Format(str_fmt, d, h, m, s);
        }

        /// <summary>
        /// Walks depth first, files of a folder before its subfolders, adding into the shared
        /// counter, and returns false as soon as the running total reaches the limit, without
        /// reading the rest of the tree.
        /// </summary>
        static bool GetDirectorySizeInternal(string path, ref long sizeCounter, long maxSizeCounter)
        {
            // get sizes
            string[] files = Directory.GetFiles(path);
            foreach(string name in files)
            {
                sizeCounter += (new FileInfo(name)).Length;
                if (sizeCounter >= maxSizeCounter)
                    return false;
            }
            // get internal dirs sizes
            string[] dirs = Directory.GetDirectories(path);
            foreach(string d in dirs)
            {
                // A false result from any subfolder is passed straight up so the whole walk stops.
                if (!GetDirectorySizeInternal(d, ref sizeCounter, maxSizeCounter))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// True only when the counted total of all files stays below maxSize; exceptions from the
        /// directory listing are not caught here.
        /// </summary>
        static public bool CheckDirectorySizeLess(string path, long maxSize)
        {
            long sizeCounter = 0;
            return GetDirectorySizeInternal(path, ref sizeCounter, maxSize);
        }

        static public bool SaveServerList(string[] list)
        {
            try
            {
                // A null or empty list is not written and reports false; any exception while
                // writing also gives false.
                if (list == null || list.Length == 0)
                    return false;
                // Writes one server per line in the system's default ANSI encoding.
                File.WriteAllLines(Headers.DBServerListFileName, list, Encoding.Default);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Predicate for List.RemoveAll that matches empty entries and exact, case-sensitive copies
        /// of the current server.
        /// </summary>
        class ServerListFilter
        {
            private string _currentServer;

            public ServerListFilter(string currentServer)
            {
                _currentServer = currentServer;
            }

            public bool Filter(string currentItem)
            {
                return string.IsNullOrEmpty(currentItem) || currentItem == _currentServer;
            }
        }

        /// <summary>
        /// Puts currentServer first and drops empty entries and its other copies; other duplicates
        /// stay, so ["a", "", "b", "a"] with "b" is saved as ["b", "a", "a"].
        /// </summary>
        static public bool SaveServerList(string[] list, string currentServer)
        {
            List<string> sList = new List<string>();
            if (list != null && list.Length != 0)
                sList.AddRange(list);
            sList.RemoveAll(new ServerListFilter(currentServer).Filter);
            sList.Insert(0, currentServer);
            return SaveServerList(sList.ToArray());
        }

        static public string[] LoadServerList()
        {
            try
            {
                // Any read failure, including a missing file, gives null rather than an empty
                // array.
                return File.ReadAllLines(Headers.DBServerListFileName);
            }
            catch
            {
                return null;
            }
        }

        static public bool IsCmdArgumentExist(string argument)
        {
            // The returned array also holds the program path as its first element.
            string[] args = Environment.GetCommandLineArgs();

            foreach (string str in args)
            {
                // Leading dashes and slashes are all stripped, so "-x", "/x" and "--x" each match
                // "x"; the comparison is case-sensitive.
                if (str.TrimStart('-', '/') == argument)
                    return true;
            }
            return false;
        }

        static public string md5(string input, Encoding enc)
        {
            // Create a new instance of the MD5 object.
            MD5 md5Hasher = MD5.Create();

            // Convert the input string to a byte array and compute the hash.
            byte[] data = md5Hasher.ComputeHash(enc.GetBytes(input));

            // Create a new Stringbuilder to collect the bytes
            // and create a string.
            StringBuilder sBuilder = new StringBuilder();

            // Loop through each byte of the hashed data 
            // and format each one as a hexadecimal string.
            for (int i = 0; i < data.Length; i++)
            {
                // "x2" writes two lowercase hex digits per byte, so the 16-byte digest becomes 32
                // characters.
                sBuilder.Append(data[i].ToString("x2"));
            }

            return sBuilder.ToString();
        }
    }

    public class RawSerialize
    {
        public static object RawToStruct(Byte[] raw_data, Type obj_type)
        {
            // A buffer shorter than the marshaled size gives null; a longer one is read only up to
            // that size from its start.
            if (Marshal.SizeOf(obj_type) > raw_data.Length)
                return null;
            // Pinning keeps the array from being moved by the garbage collector while its address
            // is used for the copy.
            GCHandle gch = GCHandle.Alloc(raw_data, GCHandleType.Pinned);
            object value = Marshal.PtrToStructure(gch.AddrOfPinnedObject(), obj_type);
            gch.Free();
            return value;
        }

        public static Byte[] StructToRaw(Object obj)
        {
            Byte[] myBuffer = new Byte[Marshal.SizeOf(obj)];
            GCHandle myGch = GCHandle.Alloc(myBuffer, GCHandleType.Pinned);
            // The buffer is new and holds no earlier structure, so false is passed for deleting
            // old contents.
            Marshal.StructureToPtr(obj, myGch.AddrOfPinnedObject(), false);
            myGch.Free();
            return myBuffer;
        }

    }

    [Serializable]
    public class ur02device_config
    {
        /// <summary>
        /// Fields in the text form can be split by semicolon, comma, pipe or tab.
        /// </summary>
        static private char[] split_chars = { ';', ',', '|', '\t' };

        private UInt16 m_log_interval;

        public static UInt16 max_log_interval_sec
        {
            get
            {
                return 4095;
            }
        }

        public UInt16 log_interval
        {
            get
            {
                return m_log_interval;
            }
            set
            {
                // Accepted range is 1 to 4095; 0 and larger values throw.
                if (value == 0 || value > max_log_interval_sec)
                    throw new ArgumentOutOfRangeException();
                m_log_interval = value;
            }
        }
        public bool power_save_mode;
        public bool memory_save_mode;

        public ur02device_config(UInt16 _log_interval, bool _power_save_mode, bool _memory_save_mode)
        {
            log_interval = _log_interval;
            power_save_mode = _power_save_mode;
            memory_save_mode = _memory_save_mode;
        }
        
        public ur02device_config(string config_string)
        {
            from_string(config_string);
        }

        public ur02device_config()
        {
            // Default settings are a 60 interval with both modes off.
            log_interval = 60; power_save_mode = false; memory_save_mode = false;
        }

        private void clear()
        {
            // Writes the field directly to bypass the setter's range check, since 0 is the value
            // that marks an unset config.
            m_log_interval = 0; power_save_mode = memory_save_mode = false;
        }

        public bool empty()
        {
            // True only in the state clear() leaves, because the setter never stores 0.
            return log_interval == 0 && !power_save_mode && !memory_save_mode;
        }

        /// <summary>
        /// Reads interval, power-save flag and memory-save flag in that order; extra fields are
        /// ignored and any nonzero flag number means true, so "60,1,0" gives 60, true and false.
        /// </summary>
        public void from_string(string config_string)
        {
            try
            {
                if (string.IsNullOrEmpty(config_string))
                    throw new ArgumentNullException();
                string[] args = config_string.Trim().Split(split_chars);
                if (args.Length < 3)
                    throw new ArgumentException();
                log_interval = UInt16.Parse(args[0]);
                power_save_mode = UInt16.Parse(args[1]) != 0;
                memory_save_mode = UInt16.Parse(args[2]) != 0;
            }
            catch
            {
                // Any failure, whether empty input, fewer than three fields, a parse error or an
                // out-of-range interval, resets every field instead of throwing, including fields
                // already assigned.
                clear();
            }
        }

        public string to_string()
        {
            // Always writes semicolons, which from_string accepts, so "60;1;0" reads back to the
            // same values.
            return string.Format("{0};{1};{2}", log_interval, power_save_mode ? 1 : 0, memory_save_mode ? 1 : 0);
        }
    }

    [Serializable]
    public class ur02device_data
    {
        public Int32 device_id;              // id устройства в базе
        public string device_name;           // имя устройства
        public ur02device_config device_config;
        public drarorio.ur02device_status device_status;

        public ur02device_data()
        {
            device_id = -1;
            device_name = null;
            device_config = null;
        }

        public override string ToString()
        {
            // Gives text such as "name; ID 5".
            return string.Format("{0}; ID {1}", device_name, device_id);
        }
    }

    public class MapLoader
    {
        private readonly string m_cache_full_file_path_fmt_str;
        /// <summary>
        /// Reused by every name lookup on this instance; each call resets its length first.
        /// </summary>
        private readonly StringBuilder m_block_name = new StringBuilder(30);

        public MapLoader()
        {
            // Tiles are stored as MapsDir\<zoom as two digits>\<quadrant name>.png, for example
            // zoom 5 gives folder "05". Path.Combine gives the system's separator: the image
            // library that saves and loads the tiles does not map backslashes under Mono.
            m_cache_full_file_path_fmt_str = Path.Combine(Headers.MapsDir, "{0:d2}", "{1}.png");
        }

        /// <summary>
        /// Builds 't' plus one letter per zoom level, halving the range each step: q when x and y
        /// are both in the lower half, r for upper x and lower y, t for lower x and upper y, s for
        /// both upper. Coordinates in an upper half are reduced by the half size before the next
        /// step.
        /// </summary>
        public string GetMapBlockNameFromBlockNum(MercatorPoint mrc_bl_n, int zoom)
        {
            m_block_name.Length = 0;
            m_block_name.Append('t');
            // With a block count of 4 at zoom 2, block x=3, y=1 gives 'r' and then 's', so the
            // name is "trs".
            int maxn = MapUtil.GetMapBlockCount(zoom);
            for (int i = 0; i < zoom; i++)
            {
                maxn >>= 1;
                if (mrc_bl_n.x < maxn)// test nx               
                {
                    if (mrc_bl_n.y < maxn)
                        m_block_name.Append('q');
                    else
                    {
                        m_block_name.Append('t');
                        mrc_bl_n.y -= maxn;
                    }
                }
                else
                {
                    if (mrc_bl_n.y < maxn)
                        m_block_name.Append('r');
                    else
                    {
                        m_block_name.Append('s');
                        mrc_bl_n.y -= maxn;
                    }
                    mrc_bl_n.x -= maxn;
                }
            }
            return m_block_name.ToString();
        }

        public bool MapBlockExistInCache(MercatorPoint mrc_bl_n, int zoom)
        {
            // Only checks that the tile's file is present at the cache path.
            string img_path = string.Format(m_cache_full_file_path_fmt_str, zoom, GetMapBlockNameFromBlockNum(mrc_bl_n, zoom));
            return File.Exists(img_path);
        }

        public Bitmap GetMapBlockBitmap(MercatorPoint mrc_bl_n, int zoom_level)
        {
            string strFileName = string.Format(m_cache_full_file_path_fmt_str, zoom_level, GetMapBlockNameFromBlockNum(mrc_bl_n, zoom_level));
            try
            {
                // A missing file returns the bundled noimg resource, while an error reading an
                // existing file falls to the catch block below.
                if (File.Exists(strFileName))
                    return (Bitmap)Image.FromFile(strFileName);
                else
                    return Properties.Resources.noimg;
            }
            catch
            {
                // Builds a light gray tile of the map block size with the translated message drawn
                // on it, so the map still gets an image of the right size.
                Bitmap img = new Bitmap(MapConst.MapBlockSize, MapConst.MapBlockSize);
                using (Graphics gr = Graphics.FromImage(img))
                {
                    gr.Clear(Color.FromArgb(204,204,204));
                    gr.DrawString(Language.Translate("ImageIsNotFoundInCache"), SystemFonts.DefaultFont, SystemBrushes.WindowText, 25, 110);
                }
                return img;
            }
        }

        public void SaveMapBlockBitmap(System.Drawing.Image image, MercatorPoint mrc_bl_n, int zoom_level)
        {
            string strFileName = string.Format(m_cache_full_file_path_fmt_str, zoom_level, GetMapBlockNameFromBlockNum(mrc_bl_n, zoom_level));
            // Writes PNG at the computed path; the zoom folder is not created here, so it must
            // already exist.
            image.Save(strFileName, System.Drawing.Imaging.ImageFormat.Png);
        }
    }
}
