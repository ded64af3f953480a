/*
 * Drives the application's settings, error log and IPC callback from outside the window. Settings
 * is built over an INIFile, and a second Settings over a new INIFile has to see every value.
 * LogError is called by reflection, and the log's earlier contents are restored afterwards. A
 * point sent by a second ipc goes through Program's IPCSignalCallback into a MainForm swapped into
 * MF, which moves the map and sets TrackHelper's IPC point. The xUnit collection keeps these tests
 * from running in parallel with others in "TrackHelper".
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using INIFiles;
using InterprocessCommunication;
using PELMENIA;
using PELMENIA.common;
using Xunit;

// Options, errors and the running instance: settings through Settings and the
// INI, the program's own error log, and an IPC point handed to Program's callback.
[Collection("TrackHelper")]
public class ShellTests
{
    /// <summary>
    /// Program and its members are fetched by name through reflection, so renaming one breaks these
    /// tests only when they run.
    /// </summary>
    static readonly Type Program = typeof(MainForm).Assembly.GetType("PELMENIA.Program");

    [Fact]
    public void SettingsWrittenAreReadBackInTheNextRun()
    {
        string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".ini");
        try
        {
            // No save call follows the property sets, so each setter has to write through to the
            // file for next to read it back.
            var s = new Settings(new INIFile(file, "common_settings"));
            s.ProxyMode = 2;
            s.ProxyServer = "127.0.0.1";
            s.ProxyPort = 3128;
            s.ProxyUserPass = "пароль 1";
            s.DbPassword = "db secret";
            s.TrackTension = 0.45f;
            s.MaxTrackTimeDelta = TimeSpan.FromDays(3);
            s.AlwaysShowTracksServerDialog = true;
            s.LanguageInterface = CultureInfo.GetCultureInfo("ru-RU");

            var ini = new INIFile(file, "common_settings");
            var next = new Settings(ini);
            Assert.Equal(2, next.ProxyMode);
            Assert.Equal("127.0.0.1", next.ProxyServer);
            Assert.Equal(3128, next.ProxyPort);
            Assert.Equal("пароль 1", next.ProxyUserPass);
            // The raw value under proxy_user_pass differs from the password, so it is not stored
            // as entered.
            Assert.NotEqual("пароль 1", ini.ReadString("proxy_user_pass", null));
            Assert.Equal("db secret", next.DbPassword);
            // A precision of 5 compares the floats to five decimal places.
            Assert.Equal(0.45f, next.TrackTension, 5);
            Assert.Equal(3, next.MaxTrackTimeDelta.Days);
            Assert.True(next.AlwaysShowTracksServerDialog);
            Assert.Equal("ru-RU", next.LanguageInterface.Name);
        }
        finally
        {
            File.Delete(file);
        }
    }

    [Fact]
    public void LogErrorAppendsAnEntryToErrorLog()
    {
        // ErrorLogFileName is a static property, so GetValue takes a null target.
        string log = (string)typeof(MainForm).Assembly.GetType("PELMENIA.Headers").GetProperty("ErrorLogFileName").GetValue(null);
        // The earlier log bytes are kept so that finally can put them back, or delete the file if
        // there was none before.
        byte[] before = File.Exists(log) ? File.ReadAllBytes(log) : null;
        string mark = Guid.NewGuid().ToString("N");
        try
        {
            // LogError is static, so Invoke takes null as its target; the arguments match its
            // three parameters in order.
            Program.GetMethod("LogError").Invoke(null, new object[] { "*** Test Exception ***", new InvalidOperationException(mark), false });
            string text = File.ReadAllText(log);
            Assert.Contains("*** Test Exception ***", text);
            Assert.Contains("System.InvalidOperationException: " + mark, text);
        }
        finally
        {
            if (before == null) File.Delete(log); else File.WriteAllBytes(log, before);
        }
    }

    [Fact]
    public void ShowPointSignalMovesTheMapAndMarksThePoint()
    {
        FieldInfo mf = Program.GetField("MF");
        object window = mf.GetValue(null);
        var form = new MainForm();
        // Map is a private instance field, so it is read from this form by reflection.
        var map = (GMap)typeof(MainForm).GetField("Map", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        string name = "shell_test_" + Guid.NewGuid().ToString("N");
        var first = new ipc(name);
        try
        {
            // The field's previous value, held in window, is put back in finally so later tests
            // see it unchanged.
            mf.SetValue(null, form);
            // IPCSignalCallback is non-public and static, so it is bound into an
            // ipc_signal_callback delegate and wrapped to set done.
            var callback = (ipc_signal_callback)Delegate.CreateDelegate(typeof(ipc_signal_callback), Program.GetMethod("IPCSignalCallback", BindingFlags.NonPublic | BindingFlags.Static));
            var done = new ManualResetEvent(false);
            first.instance_create((signal, data) => { callback(signal, data); done.Set(); });

            var second = new ipc(name);
            second.instance_connect();
            // Coordinates travel in radians, as the map and the frames keep them.
            second.send_signal(ipc_signals.gnc_show_point, new signal_gps_data { lat = 0.9730, lon = 0.6565, zoom = 12 });
            // The signal has already been sent, so second is freed before waiting for the
            // callback.
            second.free();
            Assert.True(done.WaitOne(5000));

            // The map center is compared to three decimal places.
            Assert.Equal(12, map.Zoom);
            Assert.Equal(0.9730, map.WGS84MapCenter.latitude, 3);
            Assert.Equal(0.6565, map.WGS84MapCenter.longitude, 3);
            Assert.Equal(0.9730, TrackHelper.GetIPCSelectedPoint().gps_data.latitude, 3);
            Assert.Equal(0.6565, TrackHelper.GetIPCSelectedPoint().gps_data.longitude, 3);
        }
        finally
        {
            first.free();
            // Cleanup resets the selected points, restores the field, then frees the map and
            // disposes the form.
            TrackHelper.ResetSelectedPoints(false);
            mf.SetValue(null, window);
            map.Free();
            form.Dispose();
        }
    }
}
