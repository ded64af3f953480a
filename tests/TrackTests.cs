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

    static T Get<T>(object o, string field) { return (T)o.GetType().GetField(field, Any).GetValue(o); }

    static object On(object o, string method, params object[] args)
    {
        MethodInfo m = (o as Type ?? o.GetType()).GetMethods(Any).Single(x => x.Name == method && x.GetParameters().Length == args.Length &&
            x.GetParameters().Zip(args, (p, a) => a == null || p.ParameterType.IsInstanceOfType(a)).All(ok => ok));
        try { return m.Invoke(o is Type ? null : o, args); }
        catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
    }

    static object Click(MainForm form, string handler) { return On(form, handler, null, EventArgs.Empty); }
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

    // A visible frame in the 48-byte layout of LAYOUT.md.
    static byte[] Frame(DateTime utc, double latDeg, double lonDeg)
    {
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
    static string Answer(DialogResult answer, Action action)
    {
        string text = null;
        var timer = new System.Windows.Forms.Timer { Interval = 50 };
        timer.Tick += (s, e) =>
        {
            foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
            {
                text = Get<string>(box, "msgbox_text");
                box.DialogResult = answer;
            }
        };
        timer.Start();
        try { action(); }
        finally { timer.Dispose(); }
        return text;
    }

    static void Pump(int ms)
    {
        for (DateTime end = DateTime.Now.AddMilliseconds(ms); DateTime.Now < end; Thread.Sleep(20))
            Application.DoEvents();
    }

    static void Window(Action<MainForm, GMap> test)
    {
        FieldInfo mf = Exe.GetType("PELMENIA.Program").GetField("MF", Any), timer = Exe.GetType("PELMENIA.Program").GetField("DeviceListTimer", Any);
        object window = mf.GetValue(null), timerWas = timer.GetValue(null);
        ZoneHelper zones = GlobalZoneHelper.zoneHelper;
        var s = OptForm.Settings;
        string server = s.DbServer, user = s.DbUser, password = s.DbPassword;
        int port = s.DbPort;
        MainForm form = null;
        try
        {
            s.DbServer = "127.0.0.1"; s.DbPort = Port; s.DbUser = "postgres"; s.DbPassword = "postgres";
            form = new MainForm();
            mf.SetValue(null, form);
            timer.SetValue(null, new System.Timers.Timer());
            form.Handle.ToString();
            GMap map = Get<GMap>(form, "Map");
            map.UpdateMapWindowSize(false);
            On(form, "LoadSettings");
            TrackHelper.OnTrackSetCallback = (TrackSetCallback)Delegate.CreateDelegate(typeof(TrackSetCallback), form, "OnTrackSetCallback");
            Assert.True(form.DbReinit());
            form.deviceListsUpdate(true);
            test(form, map);
        }
        finally
        {
            TrackHelper.setTrackPlayerState(TrackHelper.TrackPlayerState.Stop);
            TrackHelper.OnTrackSetCallback = null;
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

    // Selects a UR03 device in the list and shows its track for the fixed day.
    static void ShowTrack(MainForm form, string imei)
    {
        var list = Get<Multilist>(form, "ur03Multilist");
        list.SelectedIndex = Enumerable.Range(0, list.ItemsCount).First(i => list.Items[i] is MultilistItem && ((MultilistItem)list.Items[i]).data is Ur03Device && ((Ur03Device)((MultilistItem)list.Items[i]).data).Imei.Value == imei);
        Get<DateTimePicker>(form, "PELMENIA03TrackBeginTime").Value = Day;
        Get<DateTimePicker>(form, "PELMENIA03TrackEndTime").Value = Day.AddHours(23).AddMinutes(59);
        Click(form, "UR03ShowTrackMenuItem_Click");
    }

    static DateTime Selected() { return TrackHelper.GetSelectedPoint().gps_data.utc_time; }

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

            Click(form, "PELMENIA03NextHourToolStripButton_Click");
            Assert.Equal(Day.AddHours(1), begin.Value);
            Click(form, "PELMENIA03PrevDayToolStripButton_Click");
            Assert.Equal(Day.AddHours(-23), begin.Value);
            Assert.Equal(Day.AddMinutes(59).AddSeconds(59).AddMilliseconds(999), end.Value);
            Click(form, "PELMENIA03PrevHourToolStripButton_Click");
            Assert.True(TrackHelper.IsEmpty());
            Assert.Equal(string.Format("[{0}]: {1}", T("WaypointsPeriodNo"), Van1Name), info.Text);
            Click(form, "PELMENIA03NextDayToolStripButton_Click");
            Assert.Equal(Day, begin.Value);
            Assert.Equal(count, TrackHelper.GetTrack(false).gps_frames.Count);

            // Enter in a picker, with the UR02 tab hidden as View leaves it (UR03 is then the first tab).
            var ur02 = Get<ToolStripMenuItem>(form, "ViewDevicesUR02");
            ur02.Checked = true;
            ur02.Checked = false;
            Get<TabControl>(form, "MainTabControl").SelectedTab = Get<TabPage>(form, "PELMENIA03TabPage");
            begin.Value = Day.AddHours(7);
            On(end, "OnKeyPress", new KeyPressEventArgs('\r'));
            int part = TrackHelper.GetTrack(false).gps_frames.Count;
            Assert.InRange(part, 10, count - 10);

            begin.Value = Day.AddDays(-8);
            Assert.Equal(string.Format(T("DurationSelectedPeriodMask"), OptForm.Settings.MaxTrackTimeDelta.Days), Answer(DialogResult.OK, () => On(end, "OnKeyPress", new KeyPressEventArgs('\r'))));
            Assert.Equal(part, TrackHelper.GetTrack(false).gps_frames.Count);

            Click(form, "PELMENIA03LastDayToolStripButton_Click");
            Assert.Equal(DateTime.Today, begin.Value.AddSeconds(1).Date);
            Assert.Equal(DateTime.Today.AddDays(1), end.Value.AddSeconds(1).Date);

            // Above max_points_in_track the window asks first; No leaves no track.
            int max = OptForm.Settings.MaxPointsInTrack;
            var many = Enumerable.Range(0, 1200).Select(i => (gps_data_frame)RawSerialize.RawToStruct(Frame(Day.AddMinutes(i), 55 + i * 0.001, 37), typeof(gps_data_frame))).ToList();
            try
            {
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
}
