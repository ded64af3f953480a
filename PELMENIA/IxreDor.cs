/*
 * Provides a call-by-call API over the device database: callers connect, look up devices by index,
 * and ask for distance or fuel over a time range. On failure the methods return -1, false or the
 * text "Error", and GetLastError gives the reason. The device list is loaded lazily into
 * m_ur03Device. The last track loaded successfully is cached with its IMEI and the exact date
 * strings, so repeated queries for the same range skip the database. Name and description lookups
 * search only the loaded list, so GetCount, GetImei or RefreshCarList must run first.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using drarorio;
using PELMENIA.common;

namespace PELMENIA
{
    public class IxreDor
    {
        const string ERROR_TEXT = "Error";

        /// <summary>
        /// Empty until RefreshCarList runs; GetImei and GetCount reload it whenever it is empty.
        /// </summary>
        private List<Ur03Device> m_ur03Device = new List<Ur03Device>();
        private track_elements_t m_track;

        private string m_lastError = String.Empty;
        private String m_imei = String.Empty;
        private String m_startDateTime = String.Empty;
        private String m_endDateTime = String.Empty;

        public void SetProxyMode(int mode)
        {
            m_lastError = "Function is not implemented";
        }

        public int GetProxyMode()
        {
            m_lastError = "Function is not implemented";
            return -1;
        }

        public void SetProxy(String server, String username, String password, String domain)
        {
            m_lastError = "Function is not implemented";
        }

        public bool Connect(String server, int port, String username, String password)
        {
            m_lastError = "Function is not implemented";
            return false;
        }

        public bool AutoConnect()
        {
            try
            {
                Db.Ur03DataBase.AutoConnect();
                // The thread culture is set only after a successful connection, and it also
                // controls how DateTime.TryParse in GetTrack reads date strings.
                Thread.CurrentThread.CurrentCulture = PELMENIA.OptForm.Settings.LanguageInterface;
                Thread.CurrentThread.CurrentUICulture = Thread.CurrentThread.CurrentCulture;
            }
            catch (CommonDbException e)
            {
                // Only CommonDbException is turned into false; any other exception reaches the
                // caller.
                m_lastError = e.Message;
                return false;
            }
            return true;
        }

        public bool IsConnected()
        {
            return Db.Ur03DataBase.IsConnected();
        }

        public void Disconnect()
        {
            // Both database connections are closed.
            Ur02DataBase.Disconnect();
            Db.Ur03DataBase.Disconnect();
        }

        public String GetDescription(String imei)
        {
            // Searches only the cached list; before the list is loaded, this returns "Error" with
            // "Device not found".
            Ur03Device device = SearchDevice(imei);
            if (device == null) return ERROR_TEXT;
            return PELMENIA.Db.Ur03DataBase.GetDeviceDesc(device.Imei);
        }

        public String GetName(String imei)
        {
            Ur03Device device = SearchDevice(imei);
            if (device == null) return ERROR_TEXT;
            return device.Name;
        }

        public void RefreshCarList()
        {
            m_ur03Device = PELMENIA.Db.Ur03DataBase.GetDeviceList();
        }

        public String GetImei(int number)
        {
            if (m_ur03Device.Count == 0)
                RefreshCarList();
            // Valid indexes are 0..Count-1, so with three devices, index 2 returns the third IMEI.
            if (number < 0 || m_ur03Device.Count <= number)
            {
                m_lastError = "Value out of range";
                return ERROR_TEXT;
            }
            return m_ur03Device[number].Imei.Value;
        }

        public int GetCount()
        {
            // When the database has no devices at all, every call queries it again.
            if (m_ur03Device.Count == 0)
                RefreshCarList();
            return m_ur03Device.Count;
        }

        public int GetDistance(String imei, String startDateTime, String endDateTime)
        {
            track_elements_t track;
            if (GetTrack(imei, startDateTime, endDateTime, out track) == false) return -1;

            int dummy;
            int distance;
            // The first output of the mileage calculation is ignored; only the distance is
            // returned.
            ReportUtil.CalculateMileage(track.gps_frames, out dummy, out distance);
            return distance;
        }

        public int GetFuel(String imei, String startDateTime, String endDateTime)
        {
            track_elements_t track;
            if (GetTrack(imei, startDateTime, endDateTime, out track) == false) return -1;

            // Fuel figures need a separate calibration connection, which is opened here on every
            // call.
            if (Db.FuelCalibration.AutoConnect() == false)
            {
                m_lastError = "failed to get the levels of fuel";
                return -1;
            }
            List<reportAttentionRecord> list = new List<reportAttentionRecord>();

            // The attention records collected by the calculation are discarded.
            return ReportUtil.CalculateFuelConsumption(TrackHelper.GetTrack(false).
                                                       gps_frames, out list);
        }

        /// <summary>
        /// Get track from base or cache
        /// </summary>
        private bool GetTrack(String imei, String startDateTime, String endDateTime, out track_elements_t track)
        {
            // The cache key is the raw strings, so two different spellings of the same moment miss
            // the cache and reload the track.
            if (imei == m_imei && m_startDateTime == startDateTime && endDateTime == m_endDateTime)
            {
                track = m_track;
                return true;
            }
            // On every failure path below, track is null.
            track = null;

            UInt32 incorrectPoints = 0;
            DateTime startDate = default(DateTime);
            DateTime endDate = default(DateTime);

            Ur03Device device = SearchDevice(imei);
            if (device == null)
            {
                m_lastError = "Device with the imei not found";
                return false;
            }
            // Parsing uses the current thread culture, which AutoConnect sets from the
            // interface-language setting.
            if (DateTime.TryParse(startDateTime, out startDate) == false)
            {
                m_lastError = "startDateTime is incorrect";
                return false;
            }
            if (DateTime.TryParse(endDateTime, out endDate) == false)
            {
                m_lastError = "endDateTime is incorrect";
                return false;
            }

            // incorrectPoints starts at 0 and is passed by reference; its updated value is not
            // used after this call.
            List<gps_data_frame> gpsFrames = Db.Ur03DataBase.GetGPSData(device.Imei, startDate, endDate, ref incorrectPoints);

            TrackHelper.SetUR03Track(gpsFrames, device.Imei, device.Name, startDate, endDate);
            track = TrackHelper.GetTrack(false);
            if (track == null || track.gps_frames.Count < 2)
            {
                m_lastError = "little data";
                // Clearing m_imei makes the next call, with any arguments, miss the cache.
                m_imei = String.Empty;
                return false;
            }
            // The cache fields are set only after a usable track. The cached track is TrackHelper's,
            // which a failed load above has replaced, so that failure also drops the cache entry.
            m_imei = imei;
            m_startDateTime = startDateTime;
            m_endDateTime = endDateTime;
            m_track = track;
            return true;
        }

        public String GetLastError()
        {
            return m_lastError;
        }

        public String GetHistoryMessage()
        {
            return garvedex.MessageBox.HistoryMessage;
        }

        public Int32 GetVersionRelease()
        {
            // Clears the last error and always reports release 1.
            m_lastError = "";
            return 1;
        }

        private Ur03Device SearchDevice(String imei)
        {
            foreach (Ur03Device device in m_ur03Device)
            {
                if (device.Imei.Value == imei)
                    return device;
            }
            // GetTrack replaces this message with its own, more specific one.
            m_lastError = "Device not found";
            return null;
        }
    }
}
