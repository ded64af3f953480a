/*
 * Exercises the device database classes directly, with the settings pointed at the local
 * PostgreSQL server and each test writing its own rows by raw SQL before calling the class under
 * test. UR02 calls go to the static Ur02DataBase. UR03 calls go through reflection on
 * IUr03DataBase, against either the instance from Db.Ur03DataBase or a newly created
 * Ur03DataBase2. Tests that insert devices delete them again by raw SQL in a finally block, so a
 * failing assertion does not leave the test device in place. The last two tests check calibration
 * storage, the calibration form's read-back and config string parsing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using Npgsql;
using PELMENIA;
using Xunit;

// Device jobs through the program's own database classes, against the database
// stand-in stubs/gpsd (start.sh) on 127.0.0.1:55432. Each test makes the devices it changes and
// removes them. In the TrackHelper collection: Db's singletons and the settings are shared with
// ComTests.
[Collection("TrackHelper")]
public class DeviceTests
{
    /// <summary>
    /// Db03 is the type whose public methods Call looks up by name; it is used for both the
    /// Ur03DataBase and Ur03DataBase2 instances.
    /// </summary>
    static readonly Assembly Exe = typeof(Ur03Device).Assembly;
    static readonly Type Db03 = Exe.GetType("PELMENIA.IUr03DataBase");
    static readonly int Port = int.Parse(Environment.GetEnvironmentVariable("PGPORT") ?? "55432");
    /// <summary>
    /// Forty-eight zero bytes, the size of one stored frame, so each test has a gps_data row for
    /// DeleteDevice to remove.
    /// </summary>
    static readonly byte[] Frame = new byte[48];

    /// <summary>
    /// Invokes the named method on db and rethrows the exception the method itself threw instead of
    /// the reflection wrapper, so failures show the real exception type. The name must not be
    /// overloaded on the type, or GetMethod cannot choose.
    /// </summary>
    static object Call(object db, string name, params object[] args)
    {
        try { return Db03.GetMethod(name).Invoke(db, args); }
        catch (TargetInvocationException e) { throw e.InnerException; }
    }

    static object Sql(string db, string sql, params object[] args)
    {
        using (var conn = new NpgsqlConnection(string.Format("Host=127.0.0.1;Port={0};Username=postgres;Password=postgres;Database={1};Pooling=false", Port, db)))
        using (var cmd = new NpgsqlCommand(sql, conn))
        {
            conn.Open();
            for (int i = 0; i < args.Length; i++) cmd.Parameters.AddWithValue("p" + i, args[i]);
            return cmd.ExecuteScalar();
        }
    }

    /// <summary>
    /// Points the shared settings at the local server with postgres credentials while test runs,
    /// and restores the four previous values afterwards even when the test throws.
    /// </summary>
    static void WithSettings(Action test)
    {
        var s = OptForm.Settings;
        string server = s.DbServer, user = s.DbUser, password = s.DbPassword;
        int port = s.DbPort;
        try
        {
            s.DbServer = "127.0.0.1"; s.DbPort = Port; s.DbUser = "postgres"; s.DbPassword = "postgres";
            test();
        }
        finally { s.DbServer = server; s.DbPort = port; s.DbUser = user; s.DbPassword = password; }
    }

    [Fact]
    public void Ur02PropertiesListSearchAndDelete()
    {
        WithSettings(() =>
        {
            Ur02DataBase.Connect();
            // A free id keeps the test clear of existing UR02 devices; the finally block removes
            // whatever was made under it.
            int id = Ur02DataBase.FindFreeDeviceID();
            try
            {
                Ur02DataBase.AddDevice(id, "Test UR02", null);
                // Raw SQL puts the device in status 1, which the list must show as uds_in_the_LOS,
                // and gives it one gps_data row for the deletion check.
                Sql("pelmenia02", "UPDATE devices SET device_status = 1 WHERE device_id = @p0; INSERT INTO gps_data (device_id, time_stamp, gps_data) VALUES (@p0, 600000000, @p1)", id, Frame);
                Ur02DataBase.UpdateDeviceNameAndDesc(id, "Test UR02 b", "desc b");
                Ur02DataBase.SetFuelConsumptionOn100km(id, 13.5f);
                Ur02DataBase.SetDeviceConfig(id, new ur02device_config(45, true, false));
                Assert.Equal("desc b", Ur02DataBase.GetDeviceDesc(id));
                Assert.Equal(13.5f, Ur02DataBase.GetFuelConsumption(id));
                // The config (45, true, false) is stored as "45;1;0": fields joined by semicolons,
                // flags written as 1 or 0.
                Assert.Equal("45;1;0", Sql("pelmenia02", "SELECT device_settings FROM devices WHERE device_id = @p0", id));

                var list = new Multilist();
                Ur02DataBase.SafeLoadDeviceList(list);
                // Single picks the one list item whose data is a UR02 device with the test's id,
                // and fails if the list shows it twice or not at all.
                var item = list.CloneItems().Single(i => i.data is ur02device_data && ((ur02device_data)i.data).device_id == id);
                Assert.Equal("Test UR02 b", item.title);
                Assert.Equal(drarorio.ur02device_status.uds_in_the_LOS, ((ur02device_data)item.data).device_status);
                Assert.Equal("45;1;0", ((ur02device_data)item.data).device_config.to_string());

                // File > search: one queued row per command, stored lowercased.
                bool added = Ur02DataBase.CommandListAddCommand("Search New Device", "root");
                // The first call's result is kept because a matching row may already be queued.
                // The second call, differing only in case, must be refused either way, and exactly
                // one lowercased row must remain.
                Assert.False(Ur02DataBase.CommandListAddCommand("search new device", "root"));
                Assert.Equal(1L, Sql("pelmenia02", "SELECT count(*) FROM command_list WHERE command = 'search new device' AND uid = 'root'"));
                // Only a row this test added is removed, so a row queued before the test stays.
                if (added) Sql("pelmenia02", "DELETE FROM command_list WHERE command = 'search new device' AND uid = 'root'");

                Ur02DataBase.DeleteDevice(id);
                Assert.False(Ur02DataBase.DeviceIsExist(id));
                // Both data tables are summed, so a leftover row in either one fails the check.
                Assert.Equal(0L, Sql("pelmenia02", "SELECT (SELECT count(*) FROM gps_data WHERE device_id = @p0) + (SELECT count(*) FROM devices_data WHERE device_id = @p0)", id));
            }
            finally
            {
                // Runs whether or not the test got as far as DeleteDevice; deleting rows that are
                // already gone does nothing.
                Sql("pelmenia02", "DELETE FROM devices WHERE device_id = @p0; DELETE FROM gps_data WHERE device_id = @p0; DELETE FROM devices_data WHERE device_id = @p0", id);
                Ur02DataBase.Disconnect();
            }
        });
    }

    [Fact]
    public void Ur03SingleUserPropertiesCommandsAndDelete()
    {
        const string Imei = "999000000000301";
        WithSettings(() =>
        {
            // The device database comes from Db's static Ur03DataBase property, found at any
            // visibility. The type-name check makes sure the instance under test is a Ur03DataBase
            // and not another implementation.
            object db = Exe.GetType("PELMENIA.Db").GetProperty("Ur03DataBase", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).GetValue(null);
            Assert.Equal("Ur03DataBase", db.GetType().Name);
            var imei = new IMEI(Imei);
            try
            {
                // The row goes straight into pelmenia03 with both configs and an auth_warning
                // text, before the class is reconnected.
                Sql("pelmenia03", "INSERT INTO devices (device_imei, device_name, user_device_config, device_config, auth_warning) VALUES (@p0, 'Test UR03', '60;10;0;2;;', '60;10;0;2;;', 'Unknown SIM'); INSERT INTO gps_data (device_imei, time_stamp, gps_data) VALUES (@p0, 600000000, @p1)", Imei, Frame);
                // Disconnect followed by AutoConnect gives GetDeviceList a fresh connection after
                // the raw insert.
                Call(db, "Disconnect");
                Call(db, "AutoConnect");
                Ur03Device dev = ((List<Ur03Device>)Call(db, "GetDeviceList")).Single(d => d.Imei == imei);
                // A fourth config field of 2 gives alarm_button in both configs, the auth_warning
                // text makes AuthWarning true, and a new device is not marked for reinit.
                Assert.True(dev.UsrConfig.alarm_button && dev.DevConfig.alarm_button && dev.AuthWarning && !dev.Reinit);

                Call(db, "SetDeviceName", imei, "Test UR03 b");
                Call(db, "SetDeviceDesc", imei, "desc b");
                // A data row without a consumption figure reads as 0 until one is set.
                Sql("pelmenia03", "INSERT INTO devices_data (device_imei) VALUES (@p0)", Imei);
                Assert.Equal(0f, Call(db, "GetFuelConsumption", imei));
                Call(db, "SetFuelConsumption", imei, 31.5f);
                // The first config field carries both LogInterval and power_save_mode: with power
                // saving on, 60 is written as 4156 and 120 as 4216, as the stored string checked
                // below shows.
                var cfg = (Ur03DeviceConfig)Call(db, "GetDeviceConfig", imei);
                cfg.LogInterval = 120; cfg.power_save_mode = true; cfg.connect_interval = 0;
                cfg.engine_stop = true; cfg.alarm_button = false; cfg.admin_tel1 = "89001112233";
                Call(db, "SetDeviceConfig", imei, cfg);
                // ReinitDevice marks the device, so the next device list shows Reinit as true.
                Call(db, "ReinitDevice", imei);
                Assert.Equal("desc b", Call(db, "GetDeviceDesc", imei));
                Assert.Equal(31.5f, Call(db, "GetFuelConsumption", imei));
                Assert.Equal("4216;0;0;1;89001112233;", Sql("pelmenia03", "SELECT user_device_config FROM devices WHERE device_imei = @p0", Imei));
                dev = ((List<Ur03Device>)Call(db, "GetDeviceList")).Single(d => d.Imei == imei);
                // connect_interval 0 is what makes IsRealTimeMode true here, as it does for
                // "60;0;0;0;;" in the config test.
                Assert.True(dev.Name == "Test UR03 b" && dev.Reinit && dev.UsrConfig.IsRealTimeMode() && dev.UsrConfig.engine_stop && !dev.UsrConfig.alarm_button);

                Call(db, "DeleteDevice", imei);
                Assert.False((bool)Call(db, "IsDeviceExist", imei));
                Assert.Equal(0L, Sql("pelmenia03", "SELECT (SELECT count(*) FROM gps_data WHERE device_imei = @p0) + (SELECT count(*) FROM devices_data WHERE device_imei = @p0)", Imei));
            }
            finally
            {
                Sql("pelmenia03", "DELETE FROM devices WHERE device_imei = @p0; DELETE FROM gps_data WHERE device_imei = @p0; DELETE FROM devices_data WHERE device_imei = @p0", Imei);
                Call(db, "Disconnect");
            }
        });
    }

    [Fact]
    public void Ur03MultiUserNotifiesSavesAndDeletes()
    {
        const string Imei = "999000000000302";
        WithSettings(() =>
        {
            var imei = new IMEI(Imei);
            // Ur03DataBase2 is created with its parameterless constructor and gets server, port
            // and credentials through SetAuthData before Connect; it is disposed in the finally
            // block.
            var db = (IDisposable)Activator.CreateInstance(Exe.GetType("PELMENIA.Ur03DataBase2"));
            var notified = new ManualResetEvent(false);
            try
            {
                // pelmenia03_v2 has its own column names (imei, name, user_config) instead of
                // those in pelmenia03.
                Sql("pelmenia03_v2", "INSERT INTO devices (imei, name, user_config, device_config) VALUES (@p0, 'Test v2', '60;10;0;0;;', '60;10;0;0;;'); INSERT INTO gps_data (imei, time_stamp, gps_data) VALUES (@p0, 600000000, @p1)", Imei, Frame);
                Call(db, "SetAuthData", "127.0.0.1", Port, "postgres", "postgres");
                Call(db, "Connect");
                // The event is looked up on Db03. Binding the Action's Invoke method converts it
                // to the event's own delegate type, which works while the event takes an IMEI and
                // a string.
                EventInfo e = Db03.GetEvent("DbCallbackEvent");
                Action<IMEI, string> handler = (i, c) => notified.Set();
                e.AddEventHandler(db, Delegate.CreateDelegate(e.EventHandlerType, handler, "Invoke"));
                // The status change is made on another connection. The notification must reach db
                // and raise DbCallbackEvent within 10 seconds; the ManualResetEvent is set from
                // whatever thread raises it.
                Sql("pelmenia03_v2", "UPDATE devices SET online_status = 1 WHERE imei = @p0", Imei);
                Assert.True(notified.WaitOne(10000), "no DbCallbackEvent after NOTIFY");

                Call(db, "SetDeviceName", imei, "Test v2 b");
                Call(db, "SetFuelConsumption", imei, 9.5f);
                // A fourth field of 1 gives engine_stop and a second field of 0 gives real-time
                // mode, as the list check below expects.
                Call(db, "SetDeviceConfig", imei, new Ur03DeviceConfig("60;0;0;1;89001112233;"));
                Assert.Equal(9.5f, Call(db, "GetFuelConsumption", imei));
                Ur03Device dev = ((List<Ur03Device>)Call(db, "GetDeviceList")).Single(d => d.Imei == imei);
                // Online follows the online_status set by the raw UPDATE above.
                Assert.True(dev.Name == "Test v2 b" && dev.Online && dev.UsrConfig.IsRealTimeMode() && dev.UsrConfig.engine_stop);

                Call(db, "DeleteDevice", imei);
                Assert.False((bool)Call(db, "IsDeviceExist", imei));
                Assert.Equal(0L, Sql("pelmenia03_v2", "SELECT count(*) FROM gps_data WHERE imei = @p0", Imei));
            }
            finally
            {
                // Only the devices row is removed here; when the test got that far, DeleteDevice
                // has already cleared gps_data.
                Sql("pelmenia03_v2", "DELETE FROM devices WHERE imei = @p0", Imei);
                db.Dispose();
            }
        });
    }

    [Fact]
    public void FuelCalibrationStoredAndReadSingleAndMultiUser()
    {
        const string Imei = "999000000000303";
        // Each point pairs a sensor reading (X) with fuel (Y). Y is in thousandths of the litres
        // the form shows: 39.5 typed in the grid becomes 39500 below.
        var points = new List<Point> { new Point(800, 0), new Point(16000, 18000), new Point(32000, 39500), new Point(60000, 75000) };
        WithSettings(() =>
        {
            var imei = new IMEI(Imei);
            int litres = 0;
            // make builds a fresh instance on each call, so the second instance can know the
            // points only from what the first stored.
            Func<string, IFuelCalibration> make = t => (IFuelCalibration)Activator.CreateInstance(Exe.GetType("PELMENIA." + t), 20, 0.3f);
            try
            {
                Sql("pelmenia03_v2", "INSERT INTO devices (imei, name) VALUES (@p0, 'Test cal')", Imei);
                foreach (string type in new[] { "FuelCalibrationSingleUser", "FuelCalibrationMultiUser" })
                {
                    IFuelCalibration cal = make(type);
                    Assert.True(cal.AutoConnect());
                    cal.SetCalData(imei, points);
                    Assert.Equal(points, cal.GetCalData(imei));
                    if (type == "FuelCalibrationSingleUser")
                    {
                        // Only the single-user class is also given a numeric id. The cleanup
                        // clears the rows for id 250 and for the IMEI from fuel_level_calibration
                        // in pelmenia02.
                        cal.SetCalData(250, points);
                        Assert.Equal(points, cal.GetCalData(250));
                        // litres is taken right after SetCalData, before any reload; the reloaded
                        // instance must give the same figure.
                        litres = cal.ConvertValue(250, 24000);
                    }
                    cal.Disconnect();

                    // The next connection loads the stored table: fuel then converts to litres.
                    cal = make(type);
                    Assert.True(cal.AutoConnect());
                    Assert.True(cal.IsCalDataExist(imei));
                    // 16000 is the X of a stored point whose Y is 18000, so the converted value
                    // must fall within 100 of 18000.
                    Assert.InRange(cal.ConvertValue(imei, 16000), 17900, 18100);
                    if (type == "FuelCalibrationSingleUser") Assert.InRange(cal.ConvertValue(250, 16000), 17900, 18100);
                    // A new id's curve converts as it does once loaded from the table.
                    if (type == "FuelCalibrationSingleUser") Assert.Equal(litres, cal.ConvertValue(250, 24000));
                    cal.Disconnect();
                }
            }
            finally
            {
                Sql("pelmenia02", "DELETE FROM fuel_level_calibration WHERE ur02_id = 250 OR ur03_imei = @p0", Imei);
                Sql("pelmenia03_v2", "DELETE FROM devices WHERE imei = @p0", Imei);
            }
        });

        // The editing form reads back what it shows, in a culture with '.' as decimal separator.
        CultureInfo culture = Thread.CurrentThread.CurrentCulture;
        try
        {
            // The invariant culture makes the grid text "39.5" parse with '.' on any machine; the
            // old culture is put back in finally.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            var edited = new List<Point>(points);
            using (var form = new FormCalibrationFuel("test", ref edited))
            {
                // BuildPoints is private and is called by reflection; the check below reads its
                // result from the list passed by ref.
                typeof(FormCalibrationFuel).GetMethod("BuildPoints", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, null);
                // The expected list rounds X down to a multiple of 16 and Y down to a multiple of
                // 10. For these points nothing changes: 60000 / 16 = 3750 exactly, and 39500 / 10
                // = 3950.
                Assert.Equal(points.Select(p => new Point(p.X / 16 * 16, p.Y / 10 * 10)), edited);

                // 39.5 l, a fraction up to the next row's litres, is taken as it is.
                var grid = (System.Windows.Forms.DataGridView)form.Controls["pointsView"];
                grid[1, 1].Value = "39.5";
                // VerifyValues checks row 1 after the edit. Answer returns null because no message
                // box appeared; the OK would only have closed one that did.
                Assert.Null(TrackTests.Answer(System.Windows.Forms.DialogResult.OK, () => typeof(FormCalibrationFuel).GetMethod("VerifyValues", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { 1 })));
                Assert.Equal(39500, edited[1].Y);
            }
        }
        finally { Thread.CurrentThread.CurrentCulture = culture; }
    }

    [Fact]
    public void DeviceConfigStringsAndRejectedPhones()
    {
        // Round trip: the parsed fields give back the same string from ToString, and a connection
        // interval of 10 is not real-time mode.
        var cfg = new Ur03DeviceConfig("4156;10;0;2;89001112233;");
        Assert.True(cfg.LogInterval == 60 && cfg.power_save_mode && !cfg.memory_save_mode && cfg.connect_interval == 10 && cfg.alarm_button && !cfg.engine_stop);
        Assert.Equal("4156;10;0;2;89001112233;", cfg.ToString());
        Assert.False(cfg.IsRealTimeMode());
        Assert.True(new Ur03DeviceConfig("60;0;0;0;;").IsRealTimeMode());

        // A phone number over 14 characters is refused, alone or inside a config string.
        Assert.Throws<ArgumentException>(() => cfg.admin_tel2 = "+7900111223344556");
        // The overlong number is refused with an exception, and admin_tel1, parsed from the
        // string, keeps its value.
        Assert.Equal("89001112233", cfg.admin_tel1);
        // Inside a config string, a 15-character phone number or a connection interval of 1441
        // makes the whole config empty rather than dropping one field.
        Assert.True(new Ur03DeviceConfig("60;10;0;0;890011122334455;").IsEmpty());
        Assert.True(new Ur03DeviceConfig("60;1441;0;0;;").IsEmpty());
        // An empty string gives a config that is not in real-time mode.
        Assert.False(new Ur03DeviceConfig("").IsRealTimeMode());

        // The UR02 config also parses commas as separators, but it writes semicolons.
        Assert.Equal("45;1;0", new ur02device_config("45,1,0").to_string());
        // A UR02 config of "0;1;1" counts as empty.
        Assert.True(new ur02device_config("0;1;1").empty());
    }
}
