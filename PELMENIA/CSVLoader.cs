/*
 * Writes a list of frames to a semicolon-separated text file and rebuilds the frames from such a
 * file. Each load stores the device identity, name, period and a visible-fix flag in static
 * fields, and the getters return those fields. Saving takes the frames from the caller but the
 * device name and period from TrackHelper, so TrackHelper must hold the track being saved. Loading
 * rebuilds each frame only from its last, hex column. The state is shared by the whole process, so
 * each load replaces what the previous load left.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using drarorio;

namespace PELMENIA
{
    /// <summary>
    /// Saves a track to a CSV file and loads it back. The file holds, separated by ';':
    /// a header line, then the device line "UR02;id;begin;end;name" or "UR03;IMEI;begin;end;name"
    /// (the period in the round-trip format "o", the name last so that it may contain ';'), a
    /// header line, then one line per frame: readable columns and, last, the frame's raw bytes in
    /// hex, which alone the loader reads back. The name and period saved are those TrackHelper
    /// holds for the track being exported. The getters report the file loaded last.
    /// </summary>
    public static class CSVLoader
    {
        const string UR02Type = "UR02", UR03Type = "UR03";

        static bool     m_is_ur03_track;
        /// <summary>
        /// Stays -1 before any load and after loading a UR03 file.
        /// </summary>
        static Int32    m_device_id = -1;
        /// <summary>
        /// Null after loading a UR02 file.
        /// </summary>
        static IMEI     m_device_imei;
        static String   m_device_name;
        static DateTime m_begin_time;
        static DateTime m_end_time;
        /// <summary>
        /// Set to true by any loaded frame that has bit 9 set.
        /// </summary>
        static bool     m_visible_points_exist;

        //---------------------------------------------------------------
        public static void SaveUR02TrackToFile(List<gps_data_frame> track, Int32 device_id, String file)
        {
            // The invariant culture keeps the id free of culture-specific digits or signs, so
            // Int32.Parse with the same culture reads it back.
            SaveTrackToFile(track, UR02Type, device_id.ToString(CultureInfo.InvariantCulture), file);
        }
        //---------------------------------------------------------------
        public static void SaveUR03TrackToFile(List<gps_data_frame> track, IMEI device_imei, String file)
        {
            SaveTrackToFile(track, UR03Type, device_imei.Value, file);
        }
        //---------------------------------------------------------------
        static void SaveTrackToFile(List<gps_data_frame> track, String type, String device, String file)
        {
            // Passing false overwrites an existing file; the loader reads it with the same UTF-8
            // encoding.
            using (StreamWriter writer = new StreamWriter(file, false, Encoding.UTF8))
            {
                writer.WriteLine("type;device;begin;end;name");
                // The round-trip format keeps the full ticks and the Kind, so parsing with
                // RoundtripKind gives DateTime values equal to the saved ones.
                writer.WriteLine("{0};{1};{2};{3};{4}", type, device, TrackHelper.TrackBeginTime.ToString("o"),
                                 TrackHelper.TrackEndTime.ToString("o"), TrackHelper.CurrentDeviceName);
                writer.WriteLine("time;latitude;longitude;altitude;fuel_level;visible;frame");
                foreach (gps_data_frame pt in track)
                {
                    // The invariant culture writes '.' as the decimal separator. The time column
                    // is empty for frames whose stamp is invalid. BitConverter writes "2A-03-…";
                    // removing the dashes leaves two hex digits per byte, so a 48-byte frame ends
                    // in 96 characters.
                    writer.WriteLine(String.Format(CultureInfo.InvariantCulture, "{0};{1:F6};{2:F6};{3:F1};{4};{5};{6}",
                        pt.is_time_correct() ? pt.utc_time.ToLocalTime().ToString(Headers.ShortDateTimeFormat) : "",
                        pt.latitude_deg, pt.longitude_deg, pt.altitude, pt.fuel_level, pt.is_visible_point() ? 1 : 0,
                        BitConverter.ToString(RawSerialize.StructToRaw(pt)).Replace("-", "")));
                }
            }
        }

        //---------------------------------------------------------------
        public static List<gps_data_frame> LoadTrackFromFile(String file)
        {
            // lines[0] and lines[2] are header lines and are never read.
            string[] lines = File.ReadAllLines(file, Encoding.UTF8);
            // With a limit of 5, the fifth part keeps every further ';', so a name such as "Truck;
            // 3" comes back whole.
            string[] device = lines[1].Split(new char[] { ';' }, 5);

            // Any tag other than UR03 is read as UR02, and then a non-numeric device column makes
            // Int32.Parse throw.
            m_is_ur03_track = device[0] == UR03Type;
            m_device_id     = m_is_ur03_track ? -1 : Int32.Parse(device[1], CultureInfo.InvariantCulture);
            m_device_imei   = m_is_ur03_track ? new IMEI(device[1]) : null;
            m_begin_time    = DateTime.Parse(device[2], CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            m_end_time      = DateTime.Parse(device[3], CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            m_device_name   = device[4];
            m_visible_points_exist = false;

            List<gps_data_frame> track = new List<gps_data_frame>();
            // Frame lines start at index 3, after the two header lines and the device line.
            for (int i = 3; i < lines.Length; i++)
            {
                // Only the text after the last ';' is used, so edits to the readable columns have
                // no effect on the loaded frame.
                string hex = lines[i].Substring(lines[i].LastIndexOf(';') + 1);
                // For example, 96 hex digits give 48 bytes; with an odd count the last digit is
                // dropped.
                byte[] raw = new byte[hex.Length / 2];
                for (int j = 0; j < raw.Length; j++)
                    raw[j] = Convert.ToByte(hex.Substring(j * 2, 2), 16);

                gps_data_frame pt = (gps_data_frame)RawSerialize.RawToStruct(raw, typeof(gps_data_frame));
                // The visible flag is OR-ed over all frames, so one visible frame anywhere makes
                // it true.
                m_visible_points_exist |= pt.is_visible_point();
                track.Add(pt);
            }
            return track;
        }

        //---------------------------------------------------------------
        public static bool VisiblePointsExist()
        {
            // False before any load, and after loading a file with no visible frame.
            return m_visible_points_exist;
        }

        public static bool IsUR03Track()
        {
            return m_is_ur03_track;
        }

        public static Int32 GetTrackDeviceID()
        {
            return m_device_id;
        }

        public static IMEI GetTrackDeviceIMEI()
        {
            return m_device_imei;
        }

        public static String GetTrackDeviceName()
        {
            return m_device_name;
        }

        public static DateTime GetBeginTime()
        {
            return m_begin_time;
        }

        public static DateTime GetEndTime()
        {
            return m_end_time;
        }
    }
}
