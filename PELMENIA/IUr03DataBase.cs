namespace PELMENIA
{
    using System;
    using System.Collections.Generic;

    using drarorio;

    /// <summary>
    /// Data access for tracker devices, their routes, settings and configuration. Db picks the
    /// implementation once, based on the multi-user setting.
    /// Device, GPS and fuel data stored in the database; disposable, so connections end with the
    /// instance.
    /// </summary>
    internal interface IUr03DataBase : IDisposable
    {
        /// <summary>
        /// Raised for database callbacks to subscribers.
        /// </summary>
        event DbCallbackEventHandler DbCallbackEvent;

        /// <summary>
        /// Sets the host, port and credentials that Connect and AutoConnect then use.
        /// </summary>
        void SetAuthData(string host, int port, string userName, string password);

        void AutoConnect();

        void Connect();
        void Disconnect();

        bool IsConnected();

        /// <summary>
        /// Reports subsystem state separately from IsConnected, so being connected does not imply
        /// online.
        /// </summary>
        bool IsSubsystemOnline();

        bool IsDeviceExist(IMEI imei);
        string GetDeviceDesc(IMEI imei);
        void SetDeviceName(IMEI imei, string name);
        void SetDeviceDesc(IMEI imei, string desc);

        void DeleteDevice(IMEI imei);

        List<Ur03Device> GetDeviceList();

        /// <summary>
        /// Getting GPS-data frame for specific device within specific time
        /// </summary>
        /// <param name="imei">IMEI of UR03 device</param>
        /// <param name="beginTimeLoc">Begin of the period (local)</param>
        /// <param name="endTimeLoc">End of the period (local)</param>
        /// <param name="incorrectPoints">
        /// incorrectPoints is reset to zero, then counts points whose timestamp does not increase
        /// over the previous point that had a valid time.
        /// </param>
        List<drarorio.gps_data_frame> GetGPSData(IMEI imei, DateTime beginTimeLoc, DateTime endTimeLoc, ref uint incorrectPoints);

        /// <summary>
        /// Fuel use is stored per device in units per 100 km, matching the fuelOn100Km parameter.
        /// </summary>
        float GetFuelConsumption(IMEI imei);
        void SetFuelConsumption(IMEI imei, float fuelOn100Km);

        /// <summary>
        /// Getting device's config data structure from database (configuration that we can setup now)
        /// </summary>
        /// <param name="imei">Device IMEI</param>
        /// <returns>Config data structure for passed imei</returns>
        Ur03DeviceConfig GetDeviceConfig(IMEI imei);

        /// <summary>
        /// Setting the device configuration data structure to the database
        /// </summary>
        /// <param name="imei">Device IMEI</param>
        /// <param name="config">Config data structure for setup</param>
        void SetDeviceConfig(IMEI imei, Ur03DeviceConfig config);

        /// <summary>
        /// Separate from SetDeviceConfig, so saving a config and reinitialising the device are
        /// distinct steps.
        /// </summary>
        void ReinitDevice(IMEI imei);

        drarorio.gps_data_frame GetLastVisiblePoint(IMEI imei);
    }

    delegate void DbCallbackEventHandler(IMEI imei, string cmd);
}
