/*
 * Drives a real MainForm through its private handlers by reflection, against the local database.
 * It checks track loading, point selection, the player, track style, live tracking and the ruler.
 * Window builds and wires the form, runs the test, then stops the player, clears the static
 * helpers and puts back every static it replaced, so the next test starts clean. Get, On and Click
 * reach private members, Answer closes message boxes from a timer, and Pump runs the message loop
 * so timer ticks and cross-thread Invokes are handled.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using drarorio;
using Npgsql;
using PELMENIA;
using Xunit;

// Track jobs of the main window (3-7, 11): period, point, player, style, live tracking, ruler.
// Each test makes a MainForm (not shown; its handle made, so the player's timer thread can Invoke
// it), joined to TrackHelper as MainForm_Load joins them and connected to the database stand-in
// stubs/gpsd on 127.0.0.1:55432; its handlers are called as the controls call them. The stand-in's
// fixed day 2026-12-01: Van 1 drives 06:00-08:23 UTC. Message boxes are answered by Answer.
[Collection("TrackHelper")]
public class TrackTests
{
    const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
    const string Van1 = "356938035643809", Van1Name = "Van 1 (real time)";
    static readonly DateTime Day = new DateTime(2026, 12, 1);
    static readonly Assembly Exe = typeof(MainForm).Assembly;
    static readonly int Port = int.Parse(Environment.GetEnvironmentVariable("PGPORT") ?? "55432");

    /// <summary>
    /// Reads a field of any visibility from o's runtime type and casts it to T.
    /// </summary>
    static T Get<T>(object o, string field) { return (T)o.GetType().GetField(field, Any).GetValue(o); }

    /// <summary>
    /// Picks the one method with that name whose parameter count matches and whose parameters
    /// accept each argument; a null argument matches any parameter type. Single throws when none or
    /// several fit. When o is a Type, the method is called as static.
    /// </summary>
    static object On(object o, string method, params object[] args)
    {
        MethodInfo m = (o as Type ?? o.GetType()).GetMethods(Any).Single(x => x.Name == method && x.GetParameters().Length == args.Length &&
            x.GetParameters().Zip(args, (p, a) => a == null || p.ParameterType.IsInstanceOfType(a)).All(ok => ok));
        // Rethrows the method's own exception with its stack trace kept. The throw after it is
        // never reached; it only ends that path under C#'s rule that every path must return or
        // throw.
        try { return m.Invoke(o is Type ? null : o, args); }
        catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
    }

    /// <summary>
    /// Handlers get a null sender and empty event arguments.
    /// </summary>
    static void Click(MainForm form, string handler) { On(form, handler, null, EventArgs.Empty); }
    /// <summary>
    /// Keys go through the static Language.Translate, so the checks match the UI text in whatever
    /// language is set.
    /// </summary>
    static string T(string key) { return (string)On(Exe.GetType("PELMENIA.Language"), "Translate", key); }
    static object Ur03Db() { return Exe.GetType("PELMENIA.Db").GetProperty("Ur03DataBase", Any).GetValue(null); }

    static void Sql(string sql, params object[] args)
    {
        using (var conn = new NpgsqlConnection(string.Format("Host=127.0.0.1;Port={0};Username=postgres;Password=postgres;Database=pelmenia03;Pooling=false", Port)))
        using (var cmd = new NpgsqlCommand(sql, conn))
        {
            conn.Open();
            for (int i = 0; i < args.Length; i++) cmd.Parameters.AddWithValue("p" + i, args[i]);
            cmd.ExecuteNonQuery();
        }
    }

    // A visible frame in the 48-byte layout of gps_data_frame.cs.
    static byte[] Frame(DateTime utc, double latDeg, double lonDeg)
    {
        // Writes 4 bytes of UR time, then six floats (24 bytes, the first two latitude and
        // longitude in radians), seven ushorts (14 bytes) and 6 zero bytes: 48 in all.
        var raw = new MemoryStream();
        var w = new BinaryWriter(raw);
        w.Write(ur_time.UTCDateTimeToURTime(utc));
        foreach (double f in new[] { latDeg * Math.PI / 180, lonDeg * Math.PI / 180, 150, 8, 6, 0 })
            w.Write((float)f);
        foreach (ushort u in new ushort[] { 20000, 1200, 0, 500, 13900, 14200, 0x2B0 })
            w.Write(u);
        w.Write(new byte[6]);
        return raw.ToArray();
    }

    // Runs action; the message box it shows is answered with answer. Gives the box's text.
    internal static string Answer(DialogResult answer, Action action)
    {
        string text = null;
        // A WinForms timer ticks on the UI thread, so it keeps firing inside the modal loop of a
        // message box that action opens.
        var timer = new System.Windows.Forms.Timer { Interval = 50 };
        timer.Tick += (s, e) =>
        {
            // Each open MessageBoxForm has its text saved and its DialogResult set, which closes
            // the modal box. With several boxes the last text is kept; when none appeared, null is
            // returned.
            foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
            {
                text = Get<string>(box, "msgbox_text");
                box.DialogResult = answer;
            }
        };
        timer.Start();
        // Disposing the timer in finally stops it, so it cannot answer boxes shown after action
        // returns.
        try { action(); }
        finally { timer.Dispose(); }
        return text;
    }

    static void Pump(int ms)
    {
        // Keeps the message loop running for ms milliseconds in 20 ms steps, so timer ticks and
        // Invokes from the player thread are processed.
        for (DateTime end = DateTime.Now.AddMilliseconds(ms); DateTime.Now < end; Thread.Sleep(20))
            Application.DoEvents();
    }

    static void Pump(Func<bool> until)
    {
        // Same as above, but runs until the condition holds and fails the test after 5 seconds.
        for (DateTime end = DateTime.Now.AddSeconds(5); !until(); Thread.Sleep(20))
        {
            Assert.True(DateTime.Now < end);
            Application.DoEvents();
        }
    }

    static void Window(Action<MainForm, GMap> test)
    {
        // Program's MF and DeviceListTimer fields, the zone helper and the database settings are
        // saved here and put back in finally.
        FieldInfo mf = Exe.GetType("PELMENIA.Program").GetField("MF", Any), timer = Exe.GetType("PELMENIA.Program").GetField("DeviceListTimer", Any);
        object window = mf.GetValue(null), timerWas = timer.GetValue(null);
        ZoneHelper zones = GlobalZoneHelper.zoneHelper;
        var s = OptForm.Settings;
        string server = s.DbServer, user = s.DbUser, password = s.DbPassword;
        int port = s.DbPort;
        MainForm form = null;
        TrackHelper.onChangedTrackPlayerStateHandler player = null;
        try
        {
            s.DbServer = "127.0.0.1"; s.DbPort = Port; s.DbUser = "postgres"; s.DbPassword = "postgres";
            form = new MainForm();
            mf.SetValue(null, form);
            // A new, unstarted System.Timers.Timer takes the stored one's place during the test;
            // the tests refresh the lists by calling deviceListsUpdate themselves.
            timer.SetValue(null, new System.Timers.Timer());
            // Reading Handle creates the window handle without showing the form.
            form.Handle.ToString();
            GMap map = Get<GMap>(form, "Map");
            map.UpdateMapWindowSize(false);
            On(form, "LoadSettings");
            // The form's private handlers are bound by name and hooked into the static
            // TrackHelper. The player delegate is kept, so finally can unhook the same one.
            TrackHelper.OnTrackSetCallback = (TrackSetCallback)Delegate.CreateDelegate(typeof(TrackSetCallback), form, "OnTrackSetCallback");
            player = (TrackHelper.onChangedTrackPlayerStateHandler)Delegate.CreateDelegate(typeof(TrackHelper.onChangedTrackPlayerStateHandler), form, "TrackHelper_OnChangedTrackPlayerState");
            TrackHelper.OnChangedTrackPlayerState += player;
            form.Enabled = true;
            // DbReinit must succeed before the device lists are filled from the database.
            Assert.True(form.DbReinit());
            form.deviceListsUpdate(true);
            test(form, map);
        }
        finally
        {
            // The player is stopped before its handler is removed and the form disposed. Then the
            // static track, ruler and tracking state, shared by the whole collection, are cleared.
            TrackHelper.setTrackPlayerState(TrackHelper.TrackPlayerState.Stop);
            TrackHelper.OnTrackSetCallback = null;
            TrackHelper.OnChangedTrackPlayerState -= player;
            RulerHelper.Clear();
            TrackHelper.ResetTrack();
            Ur03TrackingHelper.Clear();
            Ur02DataBase.Disconnect();
            On(Ur03Db(), "Disconnect");
            mf.SetValue(null, window);
            timer.SetValue(null, timerWas);
            GlobalZoneHelper.zoneHelper = zones;
            if (form != null) form.Dispose();
            s.DbServer = server; s.DbPort = port; s.DbUser = user; s.DbPassword = password;
        }
    }

    static void Select(MainForm form, string imei)
    {
        var list = Get<Multilist>(form, "ur03Multilist");
        // Selects the first list item whose data is a UR03 device with that IMEI; First throws if
        // the device is not listed.
        list.SelectedIndex = Enumerable.Range(0, list.ItemsCount).First(i => ((MultilistItem)list.Items[i]).data is Ur03Device && ((Ur03Device)((MultilistItem)list.Items[i]).data).Imei.Value == imei);
    }

    // Selects a UR03 device in the list and shows its track for the fixed day.
    static void ShowTrack(MainForm form, string imei)
    {
        Select(form, imei);
        // The period runs from midnight of Day to 23:59 of the same day.
        Get<DateTimePicker>(form, "PELMENIA03TrackBeginTime").Value = Day;
        Get<DateTimePicker>(form, "PELMENIA03TrackEndTime").Value = Day.AddHours(23).AddMinutes(59);
        Click(form, "UR03ShowTrackMenuItem_Click");
    }

    static DateTime Selected() { return TrackHelper.GetSelectedPoint().gps_data.utc_time; }

    // The value the parameter panel shows for a parameter.
    static string Row(MainForm form, string key, string number = "")
    {
        // Finds the panel row whose first column is the translated key plus a suffix such as " 1",
        // and returns its second column; Single fails on a missing or repeated row.
        return Get<ListView>(form, "SelectedPointListView").Items.Cast<ListViewItem>().Single(i => i.Text == T(key) + number).SubItems[1].Text;
    }

    static void Mouse(MainForm form, string handler, MouseButtons button, int x, int y)
    {
        // The map picture box is the sender, with one click and no wheel delta.
        On(form, handler, Get<PictureBox>(form, "MapPictureBox"), new MouseEventArgs(button, 1, x, y, 0));
    }

    [Fact]
    public void PeriodButtonsAndEnterReloadTheTrackLongPeriodsAreRefusedBigTracksAsked()
    {
        Window((form, map) =>
        {
            DateTimePicker begin = Get<DateTimePicker>(form, "PELMENIA03TrackBeginTime"), end = Get<DateTimePicker>(form, "PELMENIA03TrackEndTime");
            var info = Get<ToolStripStatusLabel>(form, "trackPointsInfo");
            ShowTrack(form, Van1);
            int count = TrackHelper.GetTrack(false).gps_frames.Count;
            Assert.True(count > 100);
            Assert.StartsWith("[" + Van1Name + "] ", info.Text);

            // Begin moves from Day 00:00 to 01:00 with next hour, then back 24 hours to Day minus
            // 23 hours. End lands on the last millisecond, Day 00:59:59.999.
            Click(form, "PELMENIA03NextHourToolStripButton_Click");
            Assert.Equal(Day.AddHours(1), begin.Value);
            Click(form, "PELMENIA03PrevDayToolStripButton_Click");
            Assert.Equal(Day.AddHours(-23), begin.Value);
            Assert.Equal(Day.AddMinutes(59).AddSeconds(59).AddMilliseconds(999), end.Value);
            // One more hour back moves the period off Van 1's frames: the track empties and the
            // status shows the no-waypoints text with the device name.
            Click(form, "PELMENIA03PrevHourToolStripButton_Click");
            Assert.True(TrackHelper.IsEmpty());
            Assert.Equal(string.Format("[{0}]: {1}", T("WaypointsPeriodNo"), Van1Name), info.Text);
            // Next day restores the original period, and the reload gives the same frame count.
            Click(form, "PELMENIA03NextDayToolStripButton_Click");
            Assert.Equal(Day, begin.Value);
            Assert.Equal(count, TrackHelper.GetTrack(false).gps_frames.Count);

            // Enter in a picker, with the UR02 tab hidden as View leaves it (UR03 is then the first tab).
            var ur02 = Get<ToolStripMenuItem>(form, "ViewDevicesUR02");
            ur02.Checked = true;
            ur02.Checked = false;
            Get<TabControl>(form, "MainTabControl").SelectedTab = Get<TabPage>(form, "PELMENIA03TabPage");
            // With begin at 07:00, Enter in the end picker reloads only part of the drive: at
            // least 10 frames, and at least 10 fewer than the whole day.
            begin.Value = Day.AddHours(7);
            On(end, "OnKeyPress", new KeyPressEventArgs('\r'));
            int part = TrackHelper.GetTrack(false).gps_frames.Count;
            Assert.InRange(part, 10, count - 10);

            // Eight days back exceeds MaxTrackTimeDelta, whose day count the refusal text carries.
            // After OK, the earlier partial track is still there.
            begin.Value = Day.AddDays(-8);
            Assert.Equal(string.Format(T("DurationSelectedPeriodMask"), OptForm.Settings.MaxTrackTimeDelta.Days), Answer(DialogResult.OK, () => On(end, "OnKeyPress", new KeyPressEventArgs('\r'))));
            Assert.Equal(part, TrackHelper.GetTrack(false).gps_frames.Count);

            // Adding a second before taking the date lets an end such as 23:59:59 count as the
            // next day: today 23:59:59 plus 1 s is tomorrow 00:00:00.
            Click(form, "PELMENIA03LastDayToolStripButton_Click");
            Assert.Equal(DateTime.Today, begin.Value.AddSeconds(1).Date);
            Assert.Equal(DateTime.Today.AddDays(1), end.Value.AddSeconds(1).Date);

            // Above max_points_in_track the window asks first; No leaves no track.
            int max = OptForm.Settings.MaxPointsInTrack;
            // 1200 frames one minute apart, latitude rising 0.001° per frame, are set directly
            // through SetUR03Track.
            var many = Enumerable.Range(0, 1200).Select(i => (gps_data_frame)RawSerialize.RawToStruct(Frame(Day.AddMinutes(i), 55 + i * 0.001, 37), typeof(gps_data_frame))).ToList();
            try
            {
                // With the limit at 1000, the 1200 frames trigger a question that names the count.
                // No leaves the track empty and Yes keeps all 1200; the limit is restored in
                // finally.
                OptForm.Settings.MaxPointsInTrack = 1000;
                Action set = () => TrackHelper.SetUR03Track(many, new IMEI(Van1), Van1Name, Day, Day.AddDays(1));
                Assert.Contains("1200", Answer(DialogResult.No, set));
                Assert.True(TrackHelper.IsEmpty());
                Assert.Contains("1200", Answer(DialogResult.Yes, set));
                Assert.Equal(1200, TrackHelper.GetTrack(false).gps_frames.Count);
            }
            finally { OptForm.Settings.MaxPointsInTrack = max; }
        });
    }

    [Fact]
    public void PointsAreSelectedByClickButtonsAndKeysAndShownInPanelAndToolbar()
    {
        Window((form, map) =>
        {
            ShowTrack(form, Van1);
            List<gps_data_frame> visible = TrackHelper.GetTrack(false).gps_frames.Where(f => f.is_visible_point()).ToList();
            // After loading, the last visible point is selected.
            Assert.Equal(visible.Last().utc_time, Selected());
            Click(form, "PrevPointToolStripButton_Click");
            Assert.Equal(visible[visible.Count - 2].utc_time, Selected());
            Click(form, "NextPointToolStripButton_Click");
            Assert.Equal(visible.Last().utc_time, Selected());
            // PageUp goes to the first visible point, Right and Left move one step, and PageDown
            // goes to the last; only visible points count.
            foreach (var key in new[] { new { k = Keys.PageUp, i = 0 }, new { k = Keys.Right, i = 1 }, new { k = Keys.Right, i = 2 }, new { k = Keys.Left, i = 1 }, new { k = Keys.PageDown, i = visible.Count - 1 } })
            {
                On(form, "OnKeyUp", new KeyEventArgs(key.k));
                Assert.Equal(visible[key.i].utc_time, Selected());
            }

            // A click on a point of the drive from A to B, where points are far apart.
            gps_data_frame point = visible.First(f => f.utc_time >= Day.AddHours(6).AddMinutes(20));
            // At zoom 14 the point is centred, and a click 2 pixels right of and 2 pixels above
            // its window position must still select it.
            map.Zoom = 14;
            map.JumpToLatLon(point.latitude, point.longitude, true);
            Point at = map.WGS84PointToWindowPoint(point.latitude, point.longitude);
            Mouse(form, "MapPictureBox_MouseDown", MouseButtons.Left, at.X + 2, at.Y - 2);
            Mouse(form, "MapPictureBox_MouseUp", MouseButtons.Left, at.X + 2, at.Y - 2);
            Assert.Equal(point.utc_time, Selected());

            // With coordinate format 0, the latitude/longitude text must contain no ' character
            // and must equal Util.LatLonToString's output.
            form.CoordFormat = 0;
            Click(form, "NextPointToolStripButton_Click");
            point = TrackHelper.GetSelectedPoint().gps_data;
            Assert.Equal(Van1Name, Row(form, "Car"));
            Assert.Equal(point.utc_time.ToLocalTime().ToString("dd MMMM yyyy, HH:mm:ss"), Row(form, "DateAndTimeOfDataRecording"));
            Assert.Equal(Util.LatLonToString("; ", point.latitude, point.longitude), Row(form, "LatitudeAndLongitude"));
            Assert.DoesNotContain("'", Row(form, "LatitudeAndLongitude"));
            // Speed is the length of the three velocity components times 3.6, shown with two
            // decimals: components 3, 4 and 0 give 5 × 3.6 = 18.00.
            Assert.Equal(string.Format("{0:F2} {1}", Math.Sqrt(point.speed_east * point.speed_east + point.speed_north * point.speed_north + point.speed_upward * point.speed_upward) * 3.6, T("Speed_km/h")), Row(form, "TravelingSpeed"));
            Assert.Equal(point.power_supply_volts_string(), Row(form, "PowerSupplyVolts"));
            Assert.Equal(point.ignition_volts_string(), Row(form, "IgnitionVolts"));
            Assert.EndsWith(" " + T("LiterShort"), Row(form, "FuelLevelSensor"));
            Assert.Equal(point.analog_sensor1_volts_string(), Row(form, "AnalogSensor", " 1"));
            Assert.Equal(T(point.digital_sensor2_bit() ? "DigitalSensorClosed" : "DigitalSensorOpen"), Row(form, "DigitalSensor", " 2"));
            Assert.StartsWith(T(point.gps_receiver_status_string), Row(form, "GpsReceiverStatus"));
            Assert.Equal(T(point.sim300_status_string), Row(form, "GsmModule"));

            // The toolbar box: double-click opens the template, leaving it keeps it and shows the point.
            var box = Get<ToolStripTextBox>(form, "SelectedPointInfo");
            // Double-click opens the box for editing with the template from its tooltip. Leaving
            // it fills {NAME}, {UI} (the IMEI) and {GSM_STATUS} for the selected point and makes
            // it read-only again.
            On(box.TextBox, "OnDoubleClick", EventArgs.Empty);
            Assert.False(box.ReadOnly);
            Assert.Equal(box.ToolTipText, box.Text);
            box.Text = "{NAME} | {UI} | {GSM_STATUS}";
            On(box.TextBox, "OnLeave", EventArgs.Empty);
            Assert.Equal(Van1Name + " | " + Van1 + " | " + T(point.sim300_status_string), box.Text);
            Assert.True(box.ReadOnly);

            Get<ToolStripMenuItem>(form, "SelectedPointInfoToolStripMenuItem").PerformClick();
            // The info form is found among the open forms and closed, so it does not outlive the
            // test window.
            Form help = Application.OpenForms.Cast<Form>().Single(f => f is PELMENIA.forms.SelectedPointInfoForm);
            help.Close();
        });
    }

    [Fact]
    public void PlayerStepsFromTheStartAndBackwardsAndStops()
    {
        Window((form, map) =>
        {
            ShowTrack(form, Van1);
            List<gps_data_frame> visible = TrackHelper.GetTrack(false).gps_frames.Where(f => f.is_visible_point()).ToList();
            // Speed index 0 sets TrackPlayerTimeout to 500 ms per step.
            Get<ToolStripComboBox>(form, "trackPlayerSpeedComboBox").SelectedIndex = 0;
            Assert.Equal(500, TrackHelper.TrackPlayerTimeout);
            Get<ToolStripMenuItem>(form, "startPlayTrackMenuItem").PerformClick();
            // Starting plays from the first visible point, which is selected at once.
            Assert.Equal(visible[0].utc_time, Selected());
            Pump(() => Selected() >= visible[2].utc_time);
            // Escape stops the player once it has reached the third point. The 200 ms pump lets a
            // pending step land; then 1100 ms, more than two steps, must pass with no change.
            On(form, "OnKeyUp", new KeyEventArgs(Keys.Escape));
            Pump(200);
            DateTime played = Selected();
            Pump(1100);
            Assert.Equal(played, Selected());

            Get<ToolStripMenuItem>(form, "backDirectionPlayTrackMenuItem").Checked = true;
            // Playing backwards from the current point must move the selection earlier; Stop is
            // enabled only while the player runs.
            Get<ToolStripMenuItem>(form, "startCurPosPlayTrackMenuItem").PerformClick();
            Pump(() => Selected() < played);
            var stop = Get<ToolStripMenuItem>(form, "stopPlayTrackMenuItem");
            Assert.True(stop.Enabled);
            stop.PerformClick();
            Pump(200);
            played = Selected();
            Pump(1100);
            Assert.Equal(played, Selected());
            Assert.False(stop.Enabled);
        });
    }

    [Fact]
    public void TrackColourAndWidthChosenForADeviceAreBackInANewWindow()
    {
        // Colour and width are read before the change, so the second window can restore them.
        Color colour = Color.Empty;
        float width = 0;
        Window((form, map) =>
        {
            ShowTrack(form, Van1);
            colour = form.LoadTrackConfigurationColor();
            width = form.LoadTrackConfigurationWidth();
            var item = Get<ToolStripMenuItem>(form, "ConfigurateTrackToolStripMenuItem");
            // Toggling and then setting Checked leaves the item checked after a change to true,
            // whether it started checked or not, so the style controls appear.
            item.Checked = !item.Checked;
            item.Checked = true;
            var box = Get<ToolStripTextBox>(form, "ConfigurationTrackWidth");
            Assert.True(box.Available);
            box.Text = "3";
            // Return in the width box applies the width 3.
            On(box.TextBox, "OnKeyDown", new KeyEventArgs(Keys.Return));
            form.SetTrackColor(Color.OrangeRed);
        });
        // A second window must show the colour and width saved by the first; its finally block
        // puts back the values read at the start.
        Window((form, map) =>
        {
            try
            {
                ShowTrack(form, Van1);
                Assert.Equal(Color.OrangeRed.ToArgb(), Get<ToolStripButton>(form, "ConfigurationTrackColor").BackColor.ToArgb());
                Assert.Equal("3", Get<ToolStripTextBox>(form, "ConfigurationTrackWidth").Text);
            }
            finally
            {
                form.SetTrackColor(colour);
                form.SetTrackWidth(width);
            }
        });
    }

    [Fact]
    public void LiveTrackingFollowsTheNewFramesOfARealTimeDevice()
    {
        const string Imei = "999000000000601";
        // The first frame is stamped 30 s in the past and the second 10 s after it, so both are
        // older than the current time.
        DateTime now = DateTime.UtcNow.AddSeconds(-30);
        const string Insert = "INSERT INTO gps_data (device_imei, time_stamp, visible_points, gps_data) VALUES (@p0, @p1, 1, @p2)";
        try
        {
            // Any rows for the IMEI are deleted before the device is inserted online, with a
            // second config field of 0, which gives real-time mode.
            Sql("DELETE FROM devices WHERE device_imei = @p0; DELETE FROM gps_data WHERE device_imei = @p0; INSERT INTO devices (device_imei, device_name, user_device_config, device_config, online_status) VALUES (@p0, 'Live test', '60;0;0;0;;', '60;0;0;0;;', 1)", Imei);
            Sql(Insert, Imei, (long)ur_time.UTCDateTimeToURTime(now), Frame(now, 55.70, 37.50));
            Window((form, map) =>
            {
                Select(form, Imei);
                map.Zoom = 14;
                // Opening the context menu runs its handler, which must enable the tracking item.
                On(form, "UR03ContextMenu_Opening", null, new CancelEventArgs());
                var tracking = Get<ToolStripMenuItem>(form, "UR03TrackingModeMenuItem");
                Assert.True(tracking.Enabled);
                Assert.False(tracking.Checked);
                // Turning tracking on centres the map on the device's last frame, 55.70° to three
                // decimals.
                tracking.PerformClick();
                Assert.True(Ur03TrackingHelper.tracking_mode_enabled());
                Assert.Equal(55.70, MapUtil.Rad2Deg(map.WGS84MapCenter.latitude), 3);

                var tracked = Get<Multilist>(form, "ur03tracking_multilist");
                tracked.SelectedIndex = 0;
                // The feeder's next frame, then the device list timer's tick.
                Sql(Insert, Imei, (long)ur_time.UTCDateTimeToURTime(now.AddSeconds(10)), Frame(now.AddSeconds(10), 55.71, 37.52));
                // After the update the tracked device holds both frames, newest first, and the map
                // centre and the panel follow the new frame.
                form.deviceListsUpdate(true);
                GpsDataFrameList last = ((Ur03Device)((MultilistItem)tracked.Items[0]).data).LastPositionList;
                Assert.Equal(2, last.Count);
                Assert.Equal(55.71, MapUtil.Rad2Deg(last[0].latitude), 4);
                Assert.Equal(55.71, MapUtil.Rad2Deg(map.WGS84MapCenter.latitude), 3);
                Assert.Equal(37.52, MapUtil.Rad2Deg(map.WGS84MapCenter.longitude), 3);
                Assert.Equal(Util.LatLonToString("; ", last[0].latitude, last[0].longitude), Row(form, "LatitudeAndLongitude"));

                Click(form, "UR03StopTrakingMenuItem_Click");
                Assert.False(Ur03TrackingHelper.tracking_mode_enabled());
            });
        }
        finally
        {
            // The rows are removed even when Window fails.
            Sql("DELETE FROM devices WHERE device_imei = @p0; DELETE FROM gps_data WHERE device_imei = @p0", Imei);
        }
    }

    [Fact]
    public void RulerSumsRightClickedPointsUntilDoubleClickOrClear()
    {
        Window((form, map) =>
        {
            // The map is centred at zoom 14 first, so the window points convert to fixed
            // coordinates.
            map.Zoom = 14;
            map.JumpToLatLon(MapUtil.Deg2Rad(55.75), MapUtil.Deg2Rad(37.6), true);
            // Each right click, sent as mouse down and up, adds a ruler point. The expected length
            // is the sum of the two segments, computed with the same window-to-map conversion.
            foreach (Point p in new[] { new Point(100, 100), new Point(300, 100), new Point(300, 250) })
            {
                Mouse(form, "MapPictureBox_MouseDown", MouseButtons.Right, p.X, p.Y);
                Mouse(form, "MapPictureBox_MouseUp", MouseButtons.Right, p.X, p.Y);
            }
            double expected = MapUtil.CalcDistance(map.WindowPointToWGS84Point(100, 100), map.WindowPointToWGS84Point(300, 100)) +
                              MapUtil.CalcDistance(map.WindowPointToWGS84Point(300, 100), map.WindowPointToWGS84Point(300, 250));
            // At zoom 14 these 200-pixel and 150-pixel legs come to between 1 and 2 km; the ruler
            // must agree to six decimals.
            Assert.InRange(expected, 1000, 2000);
            Assert.Equal(expected, RulerHelper.GetDistance(), 6);
            var clear = Get<ToolStripButton>(form, "ClearRulerToolStripButton");
            Assert.True(clear.Enabled);
            // A double-click ends the ruler: its points are gone and Clear is disabled.
            Mouse(form, "MapPictureBox_MouseDoubleClick", MouseButtons.Left, 50, 50);
            Assert.Null(RulerHelper.GetWindowPoints());
            Assert.False(clear.Enabled);

            // MouseUp alone, without a MouseDown, also adds ruler points; the Clear button then
            // resets the distance to 0.
            Mouse(form, "MapPictureBox_MouseUp", MouseButtons.Right, 100, 100);
            Mouse(form, "MapPictureBox_MouseUp", MouseButtons.Right, 200, 200);
            Assert.True(RulerHelper.GetDistance() > 0);
            clear.PerformClick();
            Assert.Equal(0, RulerHelper.GetDistance());
        });
    }
}
