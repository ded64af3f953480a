/*
 * Defines the only members COM clients can call on ZalteDorCOM: connecting to the GPS server,
 * listing tracked IMEIs by index, and querying each IMEI's distance and fuel between two date-time
 * strings.
 */
using System;

namespace PELMENIA
{
    public interface IZalteDorCOM
    {
        bool AutoConnect();
        bool IsConnected();
        void Disconnect();
        String GetImei(int number);
        int GetCount();
        String GetDescription(String imei);
        String GetName(String imei);
        
        int GetDistance(String imei, String startDateTime, String endDateTime);
        int GetFuel(String imei, String startDateTime, String endDateTime);
        
        void RefreshCarList();
        String GetLastError();
        String GetHistoryMessage();
        int GetVersionRelease();
     }
}
