using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using drarorio;
using Npgsql;
using PELMENIA;
using Xunit;

// COM automation API: ZalteDorCOM over IxreDor, without a main window, against the
// database stand-in stubs/gpsd (start.sh) and its fixed day. TrackHelper holds one track per
// process, so the tests that set it share a collection.
[Collection("TrackHelper")]
public class ComTests
{
    const string Imei = "356938035643809", Start = "2026-12-01T00:00:00Z", End = "2026-12-01T23:59:59Z";

    /// <summary>
    /// Runs body with a connected ZalteDorCOM as a COM client has it: no main window, the settings
    /// pointed at the stand-in; both are put back afterwards.
    /// </summary>
    internal static void WithComOnStandIn(Action<IZalteDorCOM> body)
    {
        var mf = typeof(MainForm).Assembly.GetType("PELMENIA.Program").GetField("MF");
        object window = mf.GetValue(null);
        var s = OptForm.Settings;
        string server = s.DbServer, user = s.DbUser, password = s.DbPassword;
        int port = s.DbPort;
        try
        {
            mf.SetValue(null, null);
            s.DbServer = "127.0.0.1";
            s.DbPort = int.Parse(Environment.GetEnvironmentVariable("PGPORT") ?? "55432");
            s.DbUser = "postgres";
            s.DbPassword = "postgres";

            // A COM client sees only IZalteDorCOM (and the test needs no System.EnterpriseServices reference).
            var com = (IZalteDorCOM)Activator.CreateInstance(typeof(ZalteDorCOM));
            Assert.True(com.AutoConnect(), com.GetLastError());
            body(com);
        }
        finally
        {
            mf.SetValue(null, window);
            s.DbServer = server;
            s.DbPort = port;
            s.DbUser = user;
            s.DbPassword = password;
        }
    }

    [Fact]
    public void DistanceAndFuelOfAFedPeriodAreThoseOfReportUtil()
    {
        WithComOnStandIn(com =>
        {
            var s = OptForm.Settings;
            Assert.Contains(Imei, Enumerable.Range(0, com.GetCount()).Select(com.GetImei));
            int distance = com.GetDistance(Imei, Start, End);
            int fuel = com.GetFuel(Imei, Start, End);

            // The same frames straight from the database, de-jittered as the program shows them.
            var frames = new List<gps_data_frame>();
            int size = Marshal.SizeOf(typeof(gps_data_frame));
            using (var conn = new NpgsqlConnection(string.Format("Host={0};Port={1};Username={2};Password={3};Database=pelmenia03", s.DbServer, s.DbPort, s.DbUser, s.DbPassword)))
            {
                conn.Open();
                var cmd = new NpgsqlCommand("SELECT gps_data FROM gps_data WHERE device_imei = @i AND time_stamp BETWEEN @b AND @e ORDER BY id", conn);
                cmd.Parameters.AddWithValue("i", Imei);
                cmd.Parameters.AddWithValue("b", (long)ur_time.UTCDateTimeToURTime(DateTime.Parse(Start).ToUniversalTime()));
                cmd.Parameters.AddWithValue("e", (long)ur_time.UTCDateTimeToURTime(DateTime.Parse(End).ToUniversalTime()));
                using (var reader = cmd.ExecuteReader())
                    while (reader.Read())
                    {
                        byte[] data = (byte[])reader[0];
                        for (int off = 0; off + size <= data.Length; off += size)
                            frames.Add((gps_data_frame)RawSerialize.RawToStruct(data.Skip(off).Take(size).ToArray(), typeof(gps_data_frame)));
                    }
            }
            frames = new DebounceAlgorithm(frames).GetTrack(s.AlwaysRemovedJitter);
            Assert.True(frames.Count > 100);

            int plain, interpolated;
            ReportUtil.CalculateMileage(frames, out plain, out interpolated);
            List<reportAttentionRecord> records;
            Assert.True(distance > 50000);
            Assert.Equal(interpolated, distance);
            Assert.True(fuel > 0);
            Assert.Equal(ReportUtil.CalculateFuelConsumption(frames, out records), fuel);

            Assert.Equal(-1, com.GetDistance("000000000000001", Start, End));
            Assert.Equal("Device with the imei not found", com.GetLastError());
            Assert.Equal(-1, com.GetFuel(Imei, "2026-13-45", End));
            Assert.Equal("startDateTime is incorrect", com.GetLastError());
            // A period without frames replaces the shared track; the fed period is then loaded again.
            Assert.Equal(-1, com.GetDistance(Imei, "2026-11-01T00:00:00Z", "2026-11-01T23:59:59Z"));
            Assert.Equal(distance, com.GetDistance(Imei, Start, End));
            Assert.Equal(fuel, com.GetFuel(Imei, Start, End));
            com.Disconnect();
        });
    }
}
