using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Xml.XPath;
using System.Xml.Serialization;

namespace PELMENIA
{
    class Ur03DataBaseDemo : IUr03DataBase, IDisposable
    {
        #region Fields

        DbCallbackEventHandler m_DbCallbackEvent;
        Ur03Device[] _ur03DeviceArray;
        #endregion
        #region IUr03DataBase Members

        public event DbCallbackEventHandler DbCallbackEvent
        {
            [System.Runtime.CompilerServices.MethodImpl(
#if MONO
#else
System.Runtime.CompilerServices.MethodImplOptions.Synchronized
#endif
)]
            add
            {
                m_DbCallbackEvent += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(
#if MONO
#else
System.Runtime.CompilerServices.MethodImplOptions.Synchronized
#endif
)]
            remove
            {
                m_DbCallbackEvent -= value;
            }
        }

        public void Dispose()
        {
        }

        public void AutoConnect()
        {
            throw new NotSupportedException();
        }

        public void SetAuthData(string host, int port, string userName,
                        string password)
        {
            throw new NotSupportedException();
        }

        public void Connect()
        {
            throw new NotSupportedException();
        }

        public void Disconnect()
        {
            throw new NotSupportedException();
        }

        public bool IsConnected()
        {
            return true;
        }

        public bool IsSubsystemOnline()
        {
            throw new NotSupportedException();
        }

        #region private Members

        private void WarningMessage()
        {
            MessageBox.Show("Отсутствуют демонстрационные данные.\t",
            "Навигатор GPS Клиент Демо", MessageBoxButtons.OK,
            MessageBoxIcon.Warning);
        }
        private Ur03Device[] UR03DeviceArray
        {
            get
            {
                if (_ur03DeviceArray == null)
                {
                    if (!File.Exists(Headers.DemoUR03DeviceListFileName))
                    {
                        WarningMessage();
                        Application.Exit();
                        return null;
                    }
                    using (TextReader reader = new StreamReader(Headers.DemoUR03DeviceListFileName,
                        System.Text.Encoding.GetEncoding(1251)))
                    {
                        XmlSerializer deserializer = new XmlSerializer(typeof(Ur03Device).MakeArrayType());
                        _ur03DeviceArray = (Ur03Device[])deserializer.Deserialize(reader);
                    }
                }
                return _ur03DeviceArray;
            }
        }
        private Ur03Device GetUr03Device(IMEI device_imei)
        {
            foreach (Ur03Device ur03device in UR03DeviceArray)
            {
                if (ur03device.Imei == device_imei)
                    return ur03device;
            }
            return null;
        }
        #endregion
        #region IUr03DataBase Members

        public bool IsDeviceExist(IMEI imei)
        {
            return GetUr03Device(imei) != null;
        }

        public string GetDeviceDesc(IMEI device_imei)
        {
            return "Описание устройства";
        }

        public void SetDeviceName(IMEI imei, string name)
        {
            throw new NotSupportedException();
        }

        public void SetDeviceDesc(IMEI imei, string desc)
        {
            throw new NotSupportedException();
        }

        public void DeleteDevice(IMEI device_imei)
        {
            throw new NotSupportedException();
        }

        public List<drarorio.gps_data_frame> GetGPSData(IMEI device_imei,
            DateTime begin_time_local, DateTime end_time_local,
            ref uint incorrect_points)
        {
            incorrect_points = 0;
            Ur03Device dev = GetUr03Device(device_imei);
            if (dev == null)
                throw new drarorio.exception(String.Format("В базе данных отсутствует устройство с IMEI {0}", device_imei));
            Program.MF.setTopMessageLabelText("Подождите, идет загрузка маршрута...", true);
            List<drarorio.gps_data_frame> pts = new List<drarorio.gps_data_frame>();
            // маршрута может не быть
            if (String.IsNullOrEmpty(dev.TrackFileName))
                return pts;
            string fileName = Headers.DemoGetFullPath(dev.TrackFileName);
            if (!File.Exists(fileName))
                return pts;

            pts = CSVLoader.LoadTrackFromFile(fileName);
            if (Program.MF != null)
            {
                Program.MF.PELMENIA03TrackBeginTime.Value = CSVLoader.GetBeginTime();
                Program.MF.PELMENIA03TrackEndTime.Value = CSVLoader.GetEndTime();
            }
            return pts;
        }
        public float GetFuelConsumption(IMEI device_imei)
        {
            return 10;
        }

        public void SetFuelConsumption(IMEI device_imei, float fuel_consumption_on_100km)
        {
            throw new NotSupportedException();
        }

        public Ur03DeviceConfig GetDeviceConfig(IMEI device_imei)
        {
            Ur03Device dev = GetUr03Device(device_imei);
            if (dev == null)
                return null;
            else
                return dev.DevConfig;
        }

        public void SetDeviceConfig(IMEI device_imei, Ur03DeviceConfig device_config)
        {
            Ur03Device dev = GetUr03Device(device_imei);
            if (dev == null)
                return;
            dev.DevConfig = device_config;
        }

        public List<Ur03Device> GetDeviceList()
        {
            List<Ur03Device> dev_list = new List<Ur03Device>(UR03DeviceArray);
            return dev_list;
        }

        public void ReinitDevice(IMEI device_imei)
        {
            Ur03Device dev = GetUr03Device(device_imei);
            if (dev == null)
                return;
            dev.Reinit = true;
        }

        public drarorio.gps_data_frame GetLastVisiblePoint(IMEI device_imei)
        {
            uint incp = 0;
            List<drarorio.gps_data_frame> gpsData = GetGPSData(device_imei, new DateTime(), new DateTime(), ref incp);
            if (gpsData.Count != 0)
                return gpsData[gpsData.Count - 1];
            return null;

        }
        #endregion
        #endregion
    }
}
