/*
 * Unit tests for the drarorio types that need no database. Raw frames are built field by field
 * with BinaryWriter and decoded with Marshal.PtrToStructure, the same route the program takes for
 * the gps_data column. The tests check field decoding, each flag bit, the status keys, volt
 * strings and the frame and sensor comparisons. They also check UR time conversion both ways and
 * the Base64 round trip.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using drarorio;
using Xunit;

namespace PELMENIA.Tests
{
    public class DrarorioTests
    {
        // Builds one 48-byte frame as the gps_data column holds it (layout: gps_data_frame.cs).
        static byte[] Raw(uint time, float lat, float lon, ushort flags, ushort as1 = 1234, ushort fuel = 700,
                          byte gps = 0, byte sim = 0, byte reset = 0)
        {
            // Fields are written in layout order; BinaryWriter is little-endian, as the layout
            // requires.
            var ms = new MemoryStream();
            var w = new BinaryWriter(ms);
            w.Write(time); w.Write(lat); w.Write(lon);
            w.Write(123.9f); w.Write(3f); w.Write(4f); w.Write(-1.5f);   // altitude, speeds
            // These are fuel, analog sensor 1, then 5 mV and 30000 mV for analog sensors 2 and 3.
            w.Write(fuel); w.Write(as1); w.Write((ushort)5); w.Write((ushort)30000);
            w.Write((ushort)12340); w.Write((ushort)13800);              // ignition, power supply
            w.Write(flags); w.Write(gps); w.Write(sim); w.Write(reset);
            // The three reserved zero bytes bring the frame to exactly 48 bytes.
            w.Write(new byte[3]);
            return ms.ToArray();
        }

        static gps_data_frame Frame(byte[] raw)
        {
            // Pinning keeps the array's address fixed while the marshaller reads from it, and
            // finally releases the pin even if decoding throws.
            GCHandle h = GCHandle.Alloc(raw, GCHandleType.Pinned);
            try { return (gps_data_frame)Marshal.PtrToStructure(h.AddrOfPinnedObject(), typeof(gps_data_frame)); }
            finally { h.Free(); }
        }

        const uint T2010 = 315619200;   // 2010-01-01T00:00:00Z in UR time
        /// <summary>
        /// Bit 9 of flags marks a frame with a valid position fix.
        /// </summary>
        const ushort VISIBLE = 1 << 9;

        [Fact]
        public void Frame_DecodesTheFixedLayout()
        {
            Assert.Equal(48, Marshal.SizeOf(typeof(gps_data_frame)));
            // The flags set bits 0, 2, 5, 7 and 9, which are alarm, digital sensor 2, GPS
            // receiver, ignition and visible; the flag assertions below expect exactly these.
            byte[] raw = Raw(T2010 + 61, 0.5f, -1.25f, (ushort)(VISIBLE | 0x1 | 0x4 | 0x20 | 0x80), gps: 1, sim: 2, reset: 1);
            Assert.Equal(48, raw.Length);
            gps_data_frame f = Frame(raw);

            Assert.Equal(T2010 + 61, f.utc_time_stamp);
            // 61 seconds past T2010 decodes as 00:01:01 UTC on that day.
            Assert.Equal(new DateTime(2010, 1, 1, 0, 1, 1, DateTimeKind.Utc), f.utc_time);
            Assert.Equal(DateTimeKind.Utc, f.utc_time.Kind);
            Assert.Equal(0.5f, f.latitude);
            Assert.Equal(-1.25f, f.longitude);
            Assert.Equal(0.5 * 180 / Math.PI, f.latitude_deg, 6);
            Assert.Equal(-1.25 * 180 / Math.PI, f.longitude_deg, 6);
            // Altitude 123.9 truncates to 123 under the int cast.
            Assert.Equal(123, (int)f.altitude);
            Assert.Equal(3f, f.speed_east); Assert.Equal(4f, f.speed_north); Assert.Equal(-1.5f, f.speed_upward);
            Assert.Equal(700, (int)f.fuel_level);
            Assert.Equal(1, (int)f.gps_receiver_status);

            Assert.True(f.alarm_button_bit()); Assert.False(f.digital_sensor1_bit()); Assert.True(f.digital_sensor2_bit());
            Assert.False(f.engine_stop_bit()); Assert.False(f.fuel_sensor_bit()); Assert.True(f.gps_receiver_bit());
            Assert.False(f.ur02_RF_bit()); Assert.True(f.is_ignition_enable()); Assert.False(f.is_reset_point());
            Assert.True(f.is_visible_point()); Assert.True(f.is_time_correct()); Assert.True(f.sim300_any_error());

            // Millivolts are divided by 1000 and rounded to two decimals: 1234 gives "1.23", 5
            // gives "0.01" and 30000 gives "30.00".
            Assert.Equal("1.23", f.analog_sensor1_volts_string());
            Assert.Equal("0.01", f.analog_sensor2_volts_string());
            Assert.Equal("30.00", f.analog_sensor3_volts_string());
            Assert.Equal("12.34", f.ignition_volts_string());
            Assert.Equal("13.80", f.power_supply_volts_string());

            Assert.Equal("GpsReceiverStatusSearching", f.gps_receiver_status_string);
            Assert.Equal("Sim300StatusNoNetwork", f.sim300_status_string);
            Assert.Equal("ResetStatusWatchdog", f.reset_status_string);

            // One second below MIN_UR_CORRECT_TIME counts as an invalid time. Only bit 8 is set,
            // so the frame is a reset point but not visible.
            gps_data_frame g = Frame(Raw(ur_time.MIN_UR_CORRECT_TIME - 1, 0, 0, 1 << 8, sim: 0, reset: 3));
            Assert.False(g.is_time_correct()); Assert.False(g.is_visible_point()); Assert.True(g.is_reset_point());
            Assert.False(g.sim300_any_error()); Assert.Equal("ResetStatusCommand", g.reset_status_string);
            // seconds is the raw stamp, so two frames T2010 + 61 and T2010 differ by 61.
            Assert.Equal(61u, f.seconds - Frame(Raw(T2010, 0, 0, 0)).seconds);

            // back to bytes (StructureToPtr) gives the same 48 bytes
            byte[] back = new byte[48];
            // Marshalling the decoded frame back must reproduce the input bytes, which shows every
            // field maps one to one with no padding.
            GCHandle h = GCHandle.Alloc(back, GCHandleType.Pinned);
            try { Marshal.StructureToPtr(f, h.AddrOfPinnedObject(), false); } finally { h.Free(); }
            Assert.Equal(raw, back);
        }

        [Fact]
        public void Frame_ComparesFramesAndSensors()
        {
            gps_data_frame a = Frame(Raw(T2010, 0.5f, 0.6f, VISIBLE));
            gps_data_frame same = Frame(Raw(T2010, 0.5f, 0.6f, VISIBLE));
            gps_data_frame moved = Frame(Raw(T2010, 0.5f, 0.7f, VISIBLE));
            gps_data_frame later = Frame(Raw(T2010 + 1, 0.5f, 0.6f, VISIBLE));
            // These two frames have no visible bit and differ in time and position.
            // both_invalid_possible treats them as equal; Definition never does.
            gps_data_frame inv1 = Frame(Raw(T2010, 0, 0, 0));
            gps_data_frame inv2 = Frame(Raw(T2010 + 5, 1, 1, 0));
            var both = gps_data_frame.equal_type.both_invalid_possible;

            Assert.True(gps_data_frame.equal(both, a, same));
            Assert.False(gps_data_frame.equal(both, a, moved));
            Assert.False(gps_data_frame.equal(both, a, later));
            Assert.True(gps_data_frame.equal(both, inv1, inv2));
            Assert.False(gps_data_frame.equal(both, a, inv1));
            Assert.False(gps_data_frame.equal(gps_data_frame.equal_type.Definition, inv1, inv2));
            // == uses Definition, so the same time and position with both frames visible makes it
            // true.
            Assert.True(a == same); Assert.True(a != moved);
            // Null on either side gives false, and two nulls give true.
            Assert.False(a == null); Assert.True((gps_data_frame)null == null);

            // compare = unchanged: true for equal sensors, false on a digital edge or a sharp analog change
            Assert.True(a.all_sensors_compare(same));
            // 0x2 is digital sensor 1, so only that comparer, and therefore the combined one,
            // reports a change.
            gps_data_frame ds1 = Frame(Raw(T2010, 0.5f, 0.6f, VISIBLE | 0x2));
            Assert.False(a.digital_sensor1_compare(ds1)); Assert.True(a.digital_sensor2_compare(ds1));
            Assert.False(a.all_sensors_compare(ds1));
            // Against a's 1234 mV, 1300 differs by 66 and 5000 differs by 3766. Only the second
            // exceeds 500, and position plays no part.
            gps_data_frame small = Frame(Raw(T2010, 0, 0, VISIBLE, as1: 1300));
            gps_data_frame sharp = Frame(Raw(T2010, 0, 0, VISIBLE, as1: 5000));
            Assert.True(a.analog_sensor1_compare(small)); Assert.True(a.all_sensors_compare(small));
            Assert.False(a.analog_sensor1_compare(sharp)); Assert.True(a.analog_sensor2_compare(sharp));
            Assert.False(a.all_sensors_compare(sharp));
            Assert.Equal(0.05, gps_data_frame.sensors_const.MAX_FUEL_SENSOR_TOLERANCE_FRACTION);
        }

        [Fact]
        public void UrTime_ConvertsBothWays()
        {
            var t = new DateTime(2012, 3, 4, 5, 6, 7, DateTimeKind.Utc);
            uint ur = ur_time.UTCDateTimeToURTime(t);
            // UR time is whole seconds since the epoch, so the result matches the elapsed seconds
            // computed directly.
            Assert.Equal((uint)(t - new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds, ur);
            Assert.Equal(t, ur_time.URTimeToUTCDateTime(ur));
            Assert.Equal(new DateTime(2008, 1, 1, 0, 0, 0, DateTimeKind.Utc), ur_time.URTimeToUTCDateTime(ur_time.MIN_UR_CORRECT_TIME));
            // A time before the epoch gives 0.
            Assert.Equal(0u, ur_time.UTCDateTimeToURTime(new DateTime(1999, 1, 1, 0, 0, 0, DateTimeKind.Utc)));
        }

        [Fact]
        public void SecureTransform_RoundTripsAsBase64()
        {
            Assert.Equal("cGFzcw==", secure_transform.to_secure("pass"));
            // Covers the empty string, the characters '=', ';' and brackets, and non-ASCII text
            // that takes several UTF-8 bytes per character.
            foreach (string s in new[] { "", "p@ss=;[x]", "пароль" })
                Assert.Equal(s, secure_transform.to_unsecure(secure_transform.to_secure(s)));
        }
    }
}
