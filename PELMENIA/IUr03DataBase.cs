namespace PELMENIA
{
    using System;
    using System.Collections.Generic;

    using drarorio;

    /// <summary>
    /// Data access for tracker devices, their routes, settings and configuration. Db picks the
    /// implementation once, based on the multi-user setting.
    /// </summary>
    interface IUr03DataBase : IDisposable
    {
        event DbCallbackEventHandler DbCallbackEvent;

        void SetAuthData(string host, int port, string userName, string password);

        void AutoConnect();

        void Connect();
        void Disconnect();

        bool IsConnected();
        bool IsSubsystemOnline();

        bool IsDeviceExist(IMEI imei);
        string GetDeviceDesc(IMEI imei);
        void SetDeviceName(IMEI imei, string name);
        void SetDeviceDesc(IMEI imei, string desc);

        void DeleteDevice(IMEI imei);

        List<Ur03Device> GetDeviceList();

        /// <summary>
        /// incorrectPoints is reset to zero, then counts points whose timestamp does not increase
        /// over the previous point that had a valid time.
        /// </summary>
        List<gps_data_frame> GetGPSData(IMEI imei, DateTime beginTimeLoc, DateTime endTimeLoc, ref uint incorrectPoints);

        float GetFuelConsumption(IMEI imei);
        void SetFuelConsumption(IMEI imei, float fuel_consumption_on_100km);

        Ur03DeviceConfig GetDeviceConfig(IMEI imei);
        void SetDeviceConfig(IMEI imei, Ur03DeviceConfig deviceConfig);

        void ReinitDevice(IMEI imei);

        gps_data_frame GetLastVisiblePoint(IMEI imei);
    }

    delegate void DbCallbackEventHandler(IMEI imei, string cmd);
}
