using System;
using System.Runtime.InteropServices;
using System.EnterpriseServices;

namespace PELMENIA
{
    /// <summary>
    /// With ClassInterfaceType.None no class interface is generated, so COM clients see only
    /// IZalteDorCOM; the proxy and Connect methods are not on it and are reachable only from .NET
    /// code.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public class ZalteDorCOM : ServicedComponent, IZalteDorCOM
    {
        /// <summary>
        /// Created once in the constructor and never replaced, so every call on this component
        /// shares one provider and its connection state.
        /// </summary>
        private IxreDor com;

        /// <summary>
        /// Proxy settings are handed straight to the provider, so they are best set before Connect
        /// or AutoConnect is called.
        /// </summary>
        public void SetProxyMode(int mode)
        {
            com.SetProxyMode(mode);
        }

        public int GetProxyMode()
        {
            return com.GetProxyMode();
        }

        public void SetProxy(String server, String username, String password, String domain)
        {
            com.SetProxy(server, username, password, domain);
        }

        /// <summary>
        /// Returns the provider's result unchanged; on false the reason is expected from
        /// GetLastError.
        /// </summary>
        public bool Connect(String server, int port, String username, String password)
        {
            return com.Connect(server, port, username, password);
        }

        // connects to gps server using stored connection settings
        public bool AutoConnect()
        {
            return com.AutoConnect();
        }

        public bool IsConnected()
        {
            return com.IsConnected();
        }

        // Disconnects from gps server
        public void Disconnect()
        {
            com.Disconnect();
        }

        // returns IMEI number at specified index, empty string when index is outside of range
        public String GetImei(int number)
        {
            return com.GetImei(number);
        }

        // returns total number of IMEIs
        public int GetCount()
        {
            return com.GetCount();
        }

        // returns description for given IMEI, or empty string when it cannot be found
        public String GetDescription(String imei)
        {
            return com.GetDescription(imei);
        }

        //returns name at specific given imei
        public String GetName(String imei)
        {
            return com.GetName(imei);
        }
        
        //returns the distance in meters between start and end datetime   
        public int GetDistance(String imei, String startDateTime, String endDateTime)
        {
            return com.GetDistance(imei, startDateTime, endDateTime);
        }

        //returns the fuel usage between start and end datetime   
        public int GetFuel(String imei, String startDateTime, String endDateTime)
        {
            return com.GetFuel(imei, startDateTime, endDateTime);
        }

        // reloads list of available IMEI numbers
        public void RefreshCarList()
        {
            com.RefreshCarList();
        }

        // returns error status string, empty string when everyhtin' fine
        public String GetLastError()
        {
            return com.GetLastError();
        }

        // return history status string, empty string when everyhtin' fine
        public String GetHistoryMessage()
        {
            return com.GetHistoryMessage();
        }

        public int GetVersionRelease()
        {
            return com.GetVersionRelease();
        }

        /// <summary>
        /// COM activation needs a public parameterless constructor; building the provider here
        /// keeps com non-null before any interface call.
        /// </summary>
        public ZalteDorCOM()
        {
            com = new IxreDor();
        }
    }
}
