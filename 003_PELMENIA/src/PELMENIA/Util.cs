/*
 * Static helpers for the UI and reports. They format coordinates in degrees, minutes and seconds,
 * and convert between units using the desktop DPI, which is read once when the class is first
 * used. They also build readable distance and duration strings, check directory size against a
 * limit, persist the database server list, look up command-line flags and produce MD5 hex hashes.
 * The coordinate format comes from the "coord_fmt" INI key, and unit words come from
 * Language.Translate.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Timers;
using drarorio;
using garvedex;
using PELMENIA;
using System.Security.Cryptography;

namespace PELMENIA
{
    public static class Util
    {
        [System.Runtime.InteropServices.DllImport("User32.dll")]
        private static extern System.IntPtr GetDesktopWindow();

        /// <summary>
        /// Filled by GetDPI when the class is first used and kept for the life of the process; the
        /// mm, point and pixel conversions all multiply or divide by it.
        /// </summary>
        private static int m_dpi = Util.GetDPI();

        public static void DegToDegMin(double angle, ref int deg, ref double min)
        {
            // The cast truncates toward zero, so 55.5 gives 55 degrees and 30 minutes; the callers
            // here pass absolute values.
            deg = (int)angle;
            angle -= deg;
            min = angle * 60;
        }

        public static void DegToDegMinSec(double angle, ref int deg, ref int min, ref double sec)
        {
            deg = (int)angle;
            angle -= deg;
            // For 55.75 the fraction 0.75 becomes 2700 seconds, 2700 / 60 gives 45 whole minutes,
            // and sec % 60 leaves 0. Only the minute division uses the truncated value, so any
            // fractional seconds survive in sec.
            sec = angle * 3600;
            min = (int)sec / 60;
            sec = sec % 60;
        }

        /// <summary>
        /// конвертирует координаты в удобоваримую строку
        /// </summary>
        /// <param name="separator">сепаратор между LAT и LON</param>
        /// <param name="wgsPoint">координаты</param>
        /// <returns>координаты в строковом формате</returns>
        public static String LatLonToString(String separator, WGS84Point wgsPoint)
        {
            return LatLonToString(separator, wgsPoint.latitude, wgsPoint.longitude);
        }

        /// <summary>
        /// конвертирует координаты в удобоваримую строку
        /// </summary>
        /// <param name="separator">сепаратор между LAT и LON</param>
        /// <param name="lat">широта в РАДИАНАХ</param>
        /// <param name="lon">долгота в РАДИАНАХ</param>
        /// <returns>координаты в строковом формате</returns>
        public static String LatLonToString(String separator, double lat, double lon)
        {
            lat = PELMENIA.MapUtil.Rad2Deg(lat);
            lon = PELMENIA.MapUtil.Rad2Deg(lon);
            char NS = 'N';
            char WE = 'E';
            // The hemisphere letter carries the sign and the absolute value is formatted below, so
            // a latitude of -33.9 degrees prints as S 33.9.
            if (lat < 0)
                NS = 'S';
            if (lon < 0)
                WE = 'W';
            lat = Math.Abs(lat);
            lon = Math.Abs(lon);
            int deg1 = 0;
            int deg2 = 0;
            int min1 = 0;
            int min2 = 0;
            double sec1 = 0;
            double sec2 = 0;

            // The setting is read from the INI file on every call, so a change applies to the next
            // string. Values 0 and 1 pick decimal degrees or degrees with minutes; 2 and every
            // other value fall through to degrees, minutes and seconds.
            int type = garvedex.Headers.INIFile.ReadInt("coord_fmt", 2);//тип отображения координат
            switch (type)
            {
                case 0: //Градусы
                    return String.Format(CultureInfo.InvariantCulture, "{0} {1:f6}°{4}{2} {3:f6}°",
                        NS, lat, WE, lon, separator);
                case 1: //Градусы, минуты
                    double min1_d = 0;
                    double min2_d = 0;
                    DegToDegMin(lat, ref deg1, ref min1_d);
                    DegToDegMin(lon, ref deg2, ref min2_d);
                    return String.Format(CultureInfo.InvariantCulture, "{0} {1}°{2:f4}'{6}{3} {4}°{5:f4}'",
                        NS, deg1, min1_d, WE, deg2, min2_d, separator);
                case 2: //Градусы, минуты, секунды
                default:
                    DegToDegMinSec(lat, ref deg1, ref min1, ref sec1);
                    DegToDegMinSec(lon, ref deg2, ref min2, ref sec2);
                    // InvariantCulture keeps a dot as the decimal separator. Minutes are padded to
                    // two digits but seconds are not, so 55.75 degrees north prints as N
                    // 55°45'0.00".
                    return String.Format(CultureInfo.InvariantCulture, "{0} {1}°{2:d2}'{3:f2}\"{8}{4} {5}°{6:d2}'{7:f2}\"",
                        NS, deg1, min1, sec1, WE, deg2, min2, sec2, separator);
            }
        }

        /// <summary>
        /// Определяет DPI рабочего стола
        /// </summary>
        public static int GetDPI()
        {
            int dpi = 0;
            // Measures the horizontal DPI of the desktop window's graphics surface; the Graphics
            // object is disposed after the read.
            using (Graphics mem_gfx = Graphics.FromHwnd(GetDesktopWindow()))
                dpi = (int)mem_gfx.DpiX;
            return dpi;
        }

        public static int MmToPixels(int mm)
        {
            // m_dpi * mm is an integer product taken before the division by 25.4 mm per inch; at
            // 96 DPI, 10 mm gives 960 / 25.4 = 37.8, which rounds to 38.
            return (int)System.Math.Round(m_dpi * mm / 25.4);
        }

        // Converts pixels to points
        public static int PixelsToPoints(int pixels)
        {
            // There are 72 points per inch, and integer division truncates: 100 pixels at 96 DPI
            // gives 75 points.
            return (pixels * 72 / m_dpi);
        }
        // Converts points to pixels
        public static int PointsToPixels(int points)
        {
            // Truncates as well, so 10 points at 96 DPI gives 13 pixels rather than 13.3.
            return points * m_dpi / 72;
        }
        /// <summary>
        /// Преобразовывает дистанцию в человекопонятный вид. Для отчётов
        /// </summary>
        /// <param name="distance">Длина в метрах</param>
        /// <returns>Пример, для 1067 метров, результат: 1км. 67м.</returns>
        public static string MetersToCorrectString(double distance)
        {
            // The fraction of a metre is dropped: 1067.9 gives 1 km and 67 m, while 999 takes the
            // metres-only form below.
            int d = (int)distance;
            int kilometers = d / 1000;
            int meters = d % 1000;

            if (kilometers != 0)
            {
                return String.Format("{0} {1}. {2} {3}.",
                    new object[] { kilometers, Language.Translate("Kilometer"),
                    meters, Language.Translate("Meter") });
            }
            return String.Format("{0} {1}.", meters, Language.Translate("Meter"));
        }

        public static string SecondsToCorrectString(uint sec)
        {
            // For example, 90061 seconds splits into 1 day, 1 hour, 1 minute and 1 second.
            uint days = sec / (60 * 60 * 24);
            uint hours = (sec % (60 * 60 * 24)) / (60 * 60);
            uint minutes = (sec % (60 * 60 * 24) % (60 * 60)) / 60;
            uint seconds = (sec % (60 * 60 * 24) % (60 * 60)) % 60;
            //Округление
            if (seconds > 29 && (days != 0 || hours != 0))
                minutes++;

            // The template is chosen by the largest non-zero unit. 125 seconds uses minutes and
            // seconds. 3690 seconds uses hours and minutes, and because that form omits seconds,
            // the 30 leftover seconds have already rounded 1 minute up to 2.
            string text = null;
            if ((days == 0) && (hours == 0) && (minutes == 0))
                text = "{3} " + Language.Translate("Second");
            else if ((days == 0) && (hours == 0))
                text = "{2} " + Language.Translate("Minute") + " {3} " + Language.Translate("Second");
            else if (days == 0)
                text =  "{1} " + Language.Translate("Hour") + " {2} " + Language.Translate("Minute");
            else
                text = "{0} " + Language.Translate("Day") + " {1} " + 
                    Language.Translate("Hour") + " {2} " + Language.Translate("Minute");
            return string.Format(text, new object[] { days, hours, minutes, seconds });
        }

        // вызов выполняется с "0"
        private static bool GetDirectorySizeInternal(string path, ref long sizeCounter, long maxSizeCounter)
        {
            // Проверка всех файлов в текущем каталоге
            string[] files = Directory.GetFiles(path);
            // The walk stops at the first file that brings the running total to maxSizeCounter or
            // above, so a large tree isn't walked in full once the limit is reached.
            foreach (string file in files)
            {
                sizeCounter += (new FileInfo(file)).Length;
                if (sizeCounter >= maxSizeCounter)
                    return false;
            }

            // Вход в рекурсию...
            string[] dirs = Directory.GetDirectories(path);
            foreach (string dir in dirs)
            {
                // A false from any subdirectory ends the whole walk; sizeCounter is shared by
                // reference across all levels of recursion.
                if (false == GetDirectorySizeInternal(dir, ref sizeCounter, maxSizeCounter))
                    return false;
            }
            return true;
        }

        public static bool CheckDirectorySizeLess(string path, long maxSize)
        {
            long sizeCounter = 0;
            // Returns true only when the total size of all files under path is strictly below
            // maxSize; exceptions from the directory listing calls are not caught here.
            return GetDirectorySizeInternal(path, ref sizeCounter, maxSize);
        }

        public static bool SaveServerList(String[] list)
        {
            try
            {
                // A null or empty list is rejected, and any write error becomes false, so the
                // caller only learns whether the save succeeded.
                if (list == null || list.Length == 0)
                    return false;
                File.WriteAllLines(Headers.DBServerListFileName, list, Encoding.Default);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public static bool SaveServerList(String[] list, String currentServer)
        {
            List<string> all = new List<string>();
            if (list != null && list.Length != 0)
                all.AddRange(list);
            // Drops empty entries and every copy of currentServer, then puts currentServer first:
            // ["a", "", "b", "a"] with "b" becomes ["b", "a", "a"]. An entry is always inserted,
            // so the empty-list check in the other overload never rejects this call.
            all.RemoveAll(new Predicate<string>(new ServerListFilter(currentServer).Filter));
            all.Insert(0, currentServer);
            return SaveServerList(all.ToArray());
        }

        /// <summary>
        /// Загружает список DBServers.
        /// </summary>
        /// <returns>Возможно Not null, в противном случае - null</returns>
        public static String[] LoadServerList()
        {
            try
            {
                // Returns null when the file can't be read, for example when it doesn't exist yet.
                return File.ReadAllLines(Headers.DBServerListFileName);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Проверяет параметры командной строки на указанный аргумент
        /// </summary>
        /// <param name="argument">Аргумент</param>
        public static bool IsCmdArgumentExist(String argument)
        {
            // The array includes the program path as its first element, and that element is
            // compared too.
            String[] cmdLineAgrs = Environment.GetCommandLineArgs();
            foreach (String arg in cmdLineAgrs)
            {
                // All leading dashes and slashes are trimmed, so "--admin", "/admin" and "admin"
                // each match "admin"; the comparison is case-sensitive.
                if (arg.TrimStart( new char[] { '-', '/' }) == argument)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Возвращает хеш MD5 от строки
        /// </summary>
        /// <param name="input">входная строка</param>
        /// <param name="enc">encoding строки</param>
        public static string md5(string input, Encoding enc)
        {
            MD5 md5 = MD5.Create();
            byte[] retVal = md5.ComputeHash(enc.GetBytes(input));
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < retVal.Length; i++)
            {
                // Each byte becomes two lowercase hex digits, giving a 32-character string for the
                // 16-byte MD5 digest.
                sb.Append(retVal[i].ToString("x2"));
            }
            return sb.ToString();
        }

        private class ServerListFilter
        {
            private string _currentServer;
            public ServerListFilter(string currentServer)
            {
                _currentServer = currentServer;
            }
            public bool Filter(string currentItem)
            {
                // Returns true for entries that RemoveAll should delete: null or empty strings and
                // exact matches of the current server.
                return String.IsNullOrEmpty(currentItem) || (currentItem == _currentServer);
            }
        }
    }
}
