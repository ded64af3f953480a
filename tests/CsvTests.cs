/*
 * Builds a three-frame track, makes TrackHelper hold it for a UR02 device and then for a UR03
 * device, and saves and reloads it through CSVLoader. The test checks every frame byte for byte,
 * along with the device identity, name and period that the getters report. Program.MF is cleared
 * for the test and restored in finally, so later tests still see the window.
 */
using System;
using System.Collections.Generic;
using System.IO;
using drarorio;
using PELMENIA;
using Xunit;

// Track CSV: the track shown is saved as the export menu does and loaded back whole.
// TrackHelper (whose device name and period the export writes) holds one track per process.
[Collection("TrackHelper")]
public class CsvTests
{
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void SavedTrackLoadsBackTheSame(bool ur03)
    {
        // Without the main window TrackHelper keeps only the frames and the device.
        var mf = typeof(MainForm).Assembly.GetType("PELMENIA.Program").GetField("MF");
        object window = mf.GetValue(null);
        mf.SetValue(null, null);
        try
        {
            // The flags 0x2A0 and 0x3A1 include bit 9 (visible), and 0x20 sets only bit 5. Time 5
            // is below MIN_UR_CORRECT_TIME, so its time column is written empty, yet its bytes
            // must still come back unchanged.
            var frames = new List<gps_data_frame> { Frame(420000000, 55.75f, 37.61f, 0x2A0), Frame(420000060, 55.76f, 37.63f, 0x3A1), Frame(5, 0, 0, 0x20) };
            // These have Unspecified kind; the "o" format and RoundtripKind keep that kind, so the
            // equality checks at the end hold.
            DateTime begin = new DateTime(2013, 4, 22, 8, 0, 0), end = new DateTime(2013, 4, 22, 18, 30, 0);
            IMEI imei = new IMEI("356789012345678");
            if (ur03)
                TrackHelper.SetUR03Track(frames, imei, "Truck; 3", begin, end);
            else
                TrackHelper.SetUR02Track(frames, 17, "Truck; 2", begin, end);

            string file = Path.GetTempFileName();
            List<gps_data_frame> saved = TrackHelper.GetTrack(false).gps_frames;
            if (ur03)
                CSVLoader.SaveUR03TrackToFile(saved, TrackHelper.CurrentDeviceIMEI, file);
            else
                CSVLoader.SaveUR02TrackToFile(saved, TrackHelper.CurrentDeviceID, file);
            List<gps_data_frame> loaded = CSVLoader.LoadTrackFromFile(file);
            File.Delete(file);

            // Frames are compared as raw bytes, because Equals on gps_data_frame is reference
            // equality.
            Assert.Equal(saved.ConvertAll(RawSerialize.StructToRaw), loaded.ConvertAll(RawSerialize.StructToRaw));
            Assert.True(CSVLoader.VisiblePointsExist());
            Assert.Equal(ur03, CSVLoader.IsUR03Track());
            if (ur03)
                Assert.Equal(imei, CSVLoader.GetTrackDeviceIMEI());
            else
                Assert.Equal(17, CSVLoader.GetTrackDeviceID());
            Assert.Equal(ur03 ? "Truck; 3" : "Truck; 2", CSVLoader.GetTrackDeviceName());
            Assert.Equal(begin, CSVLoader.GetBeginTime());
            Assert.Equal(end, CSVLoader.GetEndTime());
        }
        finally
        {
            mf.SetValue(null, window);
        }
    }

    // A frame in the 48-byte layout of gps_data_frame.cs, every field set.
    static gps_data_frame Frame(uint time, float latDeg, float lonDeg, ushort flags)
    {
        var raw = new MemoryStream();
        var w = new BinaryWriter(raw);
        w.Write(time);
        // Degrees are converted to radians because the frame stores radians; BinaryWriter writes
        // little-endian, as the layout requires.
        foreach (float f in new[] { latDeg * (float)Math.PI / 180, lonDeg * (float)Math.PI / 180, 152.5f, 1.25f, -2.5f, 0.125f })
            w.Write(f);
        foreach (ushort u in new ushort[] { 1234, 3100, 150, 2200, 12600, 13800, flags })
            w.Write(u);
        // These bytes are gps status, modem status, reset status and three reserved zeros,
        // bringing the frame to 48 bytes.
        w.Write(new byte[] { 0, 1, 2, 0, 0, 0 });
        return (gps_data_frame)RawSerialize.RawToStruct(raw.ToArray(), typeof(gps_data_frame));
    }
}
