/*
 * Two ipc objects built with the same name find each other: the first registers a callback through
 * instance_create, and the second connects and sends a signal carrying GPS data that the callback
 * receives. A ManualResetEvent carries the hand-off from the callback's thread back to the test,
 * and the second object then watches for the first one to close. The other test writes typed
 * values through INIFile, reads them back through fresh objects and section names in another case,
 * and deletes a key and then a whole section.
 */
using System;
using System.IO;
using System.Threading;
using INIFiles;
using InterprocessCommunication;
using Xunit;

namespace PELMENIA.Tests
{
    // ipc.dll and INIFile over the Windows API stand-in (stubs/win32).
    public class IpcTests
    {
        [Fact]
        public void SecondInstanceSignalsTheFirstAndSeesItClose()
        {
            // The "N" format gives 32 hex digits with no dashes, so each run uses a name no other
            // run has.
            string name = "ipc_test_" + Guid.NewGuid().ToString("N");
            var first = new ipc(name);
            // Before instance_create, nothing is registered under the name.
            Assert.False(first.instance_exist());
            ipc_signals signal = ipc_signals.gnc_foreground;
            double lat = 0, lon = 0;
            ushort zoom = 0;
            var received = new ManualResetEvent(false);
            // The callback may run on another thread, so the captured locals are read only after
            // WaitOne sees received set.
            first.instance_create((s, d) => { signal = s; lat = d.lat; lon = d.lon; zoom = d.zoom; received.Set(); });

            var second = new ipc(name);
            Assert.True(second.instance_exist());
            second.instance_connect();
            second.send_signal(ipc_signals.gnc_show_point, new signal_gps_data { lat = 55.75, lon = 37.61, zoom = 12 });
            // The 5000 ms timeout makes a lost signal fail the test instead of hanging it.
            Assert.True(received.WaitOne(5000));
            Assert.Equal(ipc_signals.gnc_show_point, signal);
            Assert.Equal(55.75, lat);
            Assert.Equal(37.61, lon);
            Assert.Equal(12, zoom);

            // While first is alive, a 200 ms wait returns false; after first.free() the same wait
            // returns true.
            Assert.False(second.wait_for_exist_ipc_close(200));
            first.free();
            Assert.True(second.wait_for_exist_ipc_close(5000));
            second.free();
            // Once both objects are freed, a new ipc with the same name finds no instance.
            Assert.False(new ipc(name).instance_exist());
        }

        [Fact]
        public void IniFileWritesAndReadsBackAsWindowsDoes()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".ini");
            try
            {
                var ini = new INIFile(file, "common_settings");
                // Constructing an INIFile does not create the file; only the writes below do.
                Assert.False(ini.INIFileExist);
                var date = new DateTime(2021, 3, 4, 5, 6, 7);
                Assert.True(ini.WriteInt("count", 3));
                Assert.True(ini.WriteInt("count", -42));
                Assert.True(ini.WriteDouble("lat", 55.7512345));
                Assert.True(ini.WriteDateTime("since", date));
                Assert.True(ini.WriteBool("flag", true));
                Assert.True(ini.WriteSecureString("db_pass", "пароль 1"));
                // A key named "count" in section dbMgr holds a string while common_settings holds
                // an int, so keys in different sections stay apart.
                Assert.True(new INIFile(file, "dbMgr").WriteString("count", "Имя"));

                // Section and key names are case-insensitive, as on Windows.
                var read = new INIFile(file, "COMMON_SETTINGS");
                Assert.True(read.INIFileExist);
                Assert.Equal(-42, read.ReadInt("count", 0));
                Assert.Equal(55.7512345, read.ReadDouble("LAT", 0));
                Assert.Equal(date, read.ReadDateTime("since", DateTime.MinValue));
                Assert.True(read.ReadBool("flag", false));
                Assert.Equal("пароль 1", read.ReadSecureString("db_pass", null));
                Assert.Equal("Имя", new INIFile(file, "dbMgr").ReadString("count", null));

                // A null value deletes the key, a null key the whole section.
                Assert.True(read.DeleteKey("count"));
                Assert.False(read.IsKey("count"));
                Assert.Equal(7, read.ReadInt("count", 7));
                // A null key removes the whole dbMgr section, while "lat" in common_settings is
                // kept.
                Assert.True(new INIFile(file, "dbMgr").WriteString(null, null));
                Assert.Equal("none", new INIFile(file, "dbMgr").ReadString("count", "none"));
                Assert.True(read.IsKey("lat"));
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
