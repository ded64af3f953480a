using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using drarorio;
using PELMENIA;
using Xunit;

// Zones (job 9) and the trip report (job 8) without the main window. ZoneHelper is made without
// its window-bound constructor; its own Save/Load write and read map_zones.bin and *.zones files.
// The report runs on the stand-in's fed day (stubs/gpsd, 2026-12-01): parking at B 06:33-07:03,
// +40 l refuel there, -15 l drain at C. TrackHelper holds one track per process.
[Collection("TrackHelper")]
public class ZoneReportTests
{
    const string Van1 = "356938035643809";

    static Zone StationB()
    {
        var zone = new Zone("Station B");
        foreach (var p in new[] { new[] { 55.79, 37.685 }, new[] { 55.79, 37.715 }, new[] { 55.81, 37.715 }, new[] { 55.81, 37.685 } })
            zone.WgsPoints.Add(new WGS84Point(p[0] * Math.PI / 180, p[1] * Math.PI / 180));
        zone.Ur03DeviceList.Add(new IMEI(Van1));
        return zone;
    }

    static ZoneHelper Helper(params Zone[] zones)
    {
        var helper = (ZoneHelper)FormatterServices.GetUninitializedObject(typeof(ZoneHelper));
        helper.CurrentZoneList.AddRange(zones);
        return helper;
    }

    static void Call(ZoneHelper helper, string method, string file)
    {
        typeof(ZoneHelper).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(string) }, null).Invoke(helper, new object[] { file });
    }

    [Fact]
    public void ZoneIsSavedAndLoadedBack()
    {
        Zone zone = StationB();
        zone.Visible = false;
        zone.BrushColor = Color.Red;
        zone.BrushHatchStyle = HatchStyle.LargeCheckerBoard;
        zone.Ur02DeviceList.Add(1);
        Assert.True(zone.WorkingTime.SetTimeInterval(new DateTime(2026, 12, 1, 6, 0, 0, DateTimeKind.Utc), new DateTime(2026, 12, 1, 18, 0, 0, DateTimeKind.Utc), true));
        zone.WorkingTime.Enabled = true;
        zone.WorkingTime.WorkingDays.SetWorkingDays(new[] { 0, 2, 6 });

        string file = System.IO.Path.GetTempFileName();
        try
        {
            Call(Helper(zone, new Zone("Depot A")), "Save", file);
            ZoneHelper loaded = Helper();
            Call(loaded, "Load", file);

            Assert.Equal(new[] { "Station B", "Depot A" }, loaded.CurrentZoneList.Select(z => z.Name));
            Zone back = loaded.CurrentZoneList[0];
            Assert.Equal(zone.WgsPoints, back.WgsPoints);
            Assert.False(back.Visible);
            Assert.True(back.Enabled);
            Assert.Equal(Color.Red.ToArgb(), back.BrushColor.ToArgb());
            Assert.Equal(HatchStyle.LargeCheckerBoard, back.BrushHatchStyle);
            Assert.Equal(zone.WorkingTime.ToString(), back.WorkingTime.ToString());
            Assert.Equal(zone.WorkingTime.WorkingDays.ToString(), back.WorkingTime.WorkingDays.ToString());
            Assert.Equal(new[] { 1 }, back.Ur02DeviceList);
            Assert.Equal(new[] { new IMEI(Van1) }, back.Ur03DeviceList);
            Assert.True(back.IsPointInside(new WGS84Point(55.8 * Math.PI / 180, 37.7 * Math.PI / 180)));
            Assert.False(back.IsPointInside(new WGS84Point(55.7 * Math.PI / 180, 37.5 * Math.PI / 180)));
        }
        finally
        {
            System.IO.File.Delete(file);
        }
    }

    [Fact]
    public void ReportOfTheFedDayHoldsParkingZoneEntryAndFuelJumps()
    {
        try
        {
            // The fed day loaded (and fuel calibration connected) as the COM API does it, with
            // Station B in the zone list; then the report's events of that track.
            List<reportAttentionRecord> records = null;
            ComTests.WithComOnStandIn(com =>
            {
                com.RefreshCarList();
                Zone zone = StationB();
                GlobalZoneHelper.zoneHelper = Helper(zone);
                Assert.True(com.GetFuel(Van1, "2026-12-01T00:00:00Z", "2026-12-01T23:59:59Z") > 0, com.GetLastError());
                ReportUtil.CalculateFuelConsumption(TrackHelper.GetTrack(false).gps_frames, out records);
                com.Disconnect();
            });

            Func<int, int, DateTime> utc = (h, m) => new DateTime(2026, 12, 1, h, m, 0, DateTimeKind.Utc).ToLocalTime();
            Assert.Contains(records, r => r.record_style == "parking" && r.date == utc(6, 33) && r.desc.EndsWith(Util.SecondsToCorrectString(1800)));
            // Entry into Station B before the stop, exit after it.
            var crossings = records.Where(r => r.record_style == "zones").ToList();
            Assert.Equal(2, crossings.Count);
            Assert.True(crossings[0].date > utc(6, 28) && crossings[0].date <= utc(6, 34) && crossings[0].desc.Contains("Station B"));
            Assert.True(crossings[1].date > utc(7, 2) && crossings[1].date < utc(7, 15) && crossings[1].desc.Contains("Station B"));
            // Calibrated fuel jumps in thousandths of a litre: the refuel at B and the drain at C.
            Assert.Contains(records, r => r.change_fuel > 38000 && r.change_fuel < 42000 && r.date >= utc(6, 33) && r.date <= utc(6, 45));
            Assert.Contains(records, r => r.change_fuel < -14000 && r.change_fuel > -16000 && r.date >= utc(7, 30) && r.date <= utc(7, 55));
        }
        finally
        {
            GlobalZoneHelper.zoneHelper = null;
        }
    }
}
