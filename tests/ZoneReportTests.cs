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

// Zones and the trip report without the main window. ZoneHelper is made without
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
        // a query's enumerator, which cannot be reset
        zone.WorkingTime.WorkingDays.SetWorkingDays(new[] { 0, 2, 6 }.Select(d => d));
        // a new zone's interval is an hour from now, also between 23:00 and 24:00 UTC
        Zone.WorkingTimeInfo hour = new Zone().WorkingTime;
        Assert.Equal(TimeSpan.FromHours(1), hour.TimeEndUTC - hour.TimeBeginUTC);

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

    // A frame 10 s after the previous one, with the given fuel reading, with or without a fix;
    // time 0 is a frame without a valid time.
    static gps_data_frame Frame(uint time, ushort fuel, bool visible)
    {
        var raw = new byte[48];
        BitConverter.GetBytes(time).CopyTo(raw, 0);
        BitConverter.GetBytes((float)(55.8 * Math.PI / 180)).CopyTo(raw, 4);
        BitConverter.GetBytes((float)(37.7 * Math.PI / 180)).CopyTo(raw, 8);
        BitConverter.GetBytes(fuel).CopyTo(raw, 28);
        BitConverter.GetBytes((ushort)(visible ? 0x2B0 : 0xB0)).CopyTo(raw, 40);
        return (gps_data_frame)RawSerialize.RawToStruct(raw, typeof(gps_data_frame));
    }

    [Fact]
    public void ReportOfShortTracksTimesOutagesAndFiltersRefuels()
    {
        // Under an hour the seconds are shown, and the minutes are not rounded up.
        Assert.Matches("^1 [^0-9]+ 30 [^0-9]+$", Util.SecondsToCorrectString(90));
        Assert.Matches("^30 [^0-9]+$", Util.SecondsToCorrectString(30));

        uint start = ur_time.UTCDateTimeToURTime(new DateTime(2026, 12, 1, 6, 0, 0, DateTimeKind.Utc));
        List<reportAttentionRecord> records;

        // Satellites lost to the end of the track, whose last frame has no valid time: the outage
        // lasts until the last frame with a valid time.
        var lost = Enumerable.Range(0, 95).Select(i => Frame(start + (uint)i * 10, 20000, i < 3)).ToList();
        lost.Add(Frame(0, 20000, false));
        ReportUtil.CalculateFuelConsumption(lost, out records);
        var outage = records.Where(r => r.record_style == "lost_satellite").ToList();
        Assert.Equal(2, outage.Count);
        Assert.EndsWith(Util.SecondsToCorrectString(lost[94].seconds - lost[3].seconds), outage[0].desc);

        // A refuel in a track of 30 frames, filtered at the report form's default level 3.
        var field = typeof(ReportUtil).GetField("m_changes_level_fuel", BindingFlags.Static | BindingFlags.NonPublic);
        object level = field.GetValue(null);
        try
        {
            field.SetValue(null, 3);
            var refuel = Enumerable.Range(0, 30).Select(i => Frame(start + (uint)i * 10, (ushort)(i < 15 ? 10000 : 20000), true)).ToList();
            ReportUtil.CalculateFuelConsumption(refuel, out records);
            Assert.Contains(records, r => r.record_style == "sensors" && r.change_fuel > 0);
        }
        finally { field.SetValue(null, level); }
    }
}
