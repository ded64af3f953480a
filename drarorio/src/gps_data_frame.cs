using System;
using System.Globalization;
using System.Runtime.InteropServices;

namespace drarorio
{
	/// <summary>
	/// One navigation frame of a device, in the binary form the database keeps (the gps_data bytea
	/// column holds frames end to end). 48 bytes, little-endian, packed:
	///  off type     field
	///   0  uint32   utc_time_stamp        UR time (see ur_time): seconds since 2000-01-01T00:00:00Z
	///   4  float32  latitude              radians
	///   8  float32  longitude             radians
	///  12  float32  altitude              metres
	///  16  float32  speed_east            m/s
	///  20  float32  speed_north           m/s
	///  24  float32  speed_upward          m/s
	///  28  uint16   fuel_level            fuel sensor, raw hardware units
	///  30  uint16   analog_sensor1        millivolts
	///  32  uint16   analog_sensor2        millivolts
	///  34  uint16   analog_sensor3        millivolts
	///  36  uint16   ignition_voltage      millivolts
	///  38  uint16   power_supply_voltage  millivolts
	///  40  uint16   flags                 bit0 alarm button, bit1 digital sensor 1, bit2 digital sensor 2,
	///                                     bit3 engine stop, bit4 fuel sensor present, bit5 GPS receiver on,
	///                                     bit6 UR02 transceiver ok, bit7 ignition on, bit8 reset point,
	///                                     bit9 visible (valid position fix)
	///  42  uint8    gps_receiver_status   0 solution valid, 1 searching satellites, 2 no antenna/receiver error, 3 receiver off
	///  43  uint8    sim300_status         GSM modem: 0 ok, 1 no SIM, 2 no network, 3 GPRS error
	///  44  uint8    reset_status          reset reason: 0 power on, 1 watchdog, 2 low voltage, 3 by command
	///  45  uint8[3] reserved              zero
	/// </summary>
	// == and != compare frames as equal(Definition); Equals stays reference equality.
#pragma warning disable 660, 661
	[StructLayout(LayoutKind.Sequential, Pack = 1, Size = 48)]
	public class gps_data_frame
	{
		public uint utc_time_stamp;
		public float latitude;
		public float longitude;
		public float altitude;
		public float speed_east;
		public float speed_north;
		public float speed_upward;
		public ushort fuel_level;
		private ushort analog_sensor1;
		private ushort analog_sensor2;
		private ushort analog_sensor3;
		private ushort ignition_voltage;
		private ushort power_supply_voltage;
		private ushort flags;
		public byte gps_receiver_status;
		private byte sim300_status;
		private byte reset_status;

		public static class sensors_const
		{
			/// <summary> Fuel readings whose relative deviation stays within this are the same level (5%). </summary>
			public const double MAX_FUEL_SENSOR_TOLERANCE_FRACTION = 0.05;
		}

		/// <summary> An analog sensor change above this many millivolts is a sharp change. </summary>
		private const int MAX_ANALOG_SENSOR_TOLERANCE_MV = 500;

		public enum equal_type
		{
			/// <summary> Same time and position, both with a valid position fix. </summary>
			Definition,
			/// <summary> As Definition, and two frames without a position fix are equal too. </summary>
			both_invalid_possible
		}

		public static bool equal(equal_type type, gps_data_frame a, gps_data_frame b)
		{
			if (!a.is_visible_point() || !b.is_visible_point())
				return type == equal_type.both_invalid_possible && !a.is_visible_point() && !b.is_visible_point();
			return a.utc_time_stamp == b.utc_time_stamp && a.latitude == b.latitude && a.longitude == b.longitude;
		}

		public static bool operator ==(gps_data_frame a, gps_data_frame b)
		{
			if (ReferenceEquals(a, b))
				return true;
			if ((object)a == null || (object)b == null)
				return false;
			return equal(equal_type.Definition, a, b);
		}

		public static bool operator !=(gps_data_frame a, gps_data_frame b)
		{
			return !(a == b);
		}

		public uint seconds
		{
			get { return utc_time_stamp; }
		}

		public DateTime utc_time
		{
			get { return ur_time.URTimeToUTCDateTime(utc_time_stamp); }
		}

		public double latitude_deg
		{
			get { return latitude * 180.0 / Math.PI; }
		}

		public double longitude_deg
		{
			get { return longitude * 180.0 / Math.PI; }
		}

		public void set_latlon(float lat, float lon)
		{
			latitude = lat;
			longitude = lon;
		}

		private bool flag(int bit)
		{
			return (flags & (1 << bit)) != 0;
		}

		public bool alarm_button_bit() { return flag(0); }
		public bool digital_sensor1_bit() { return flag(1); }
		public bool digital_sensor2_bit() { return flag(2); }
		public bool engine_stop_bit() { return flag(3); }
		public bool fuel_sensor_bit() { return flag(4); }
		public bool gps_receiver_bit() { return flag(5); }
		public bool ur02_RF_bit() { return flag(6); }
		public bool is_ignition_enable() { return flag(7); }
		public bool is_reset_point() { return flag(8); }
		public bool is_visible_point() { return flag(9); }

		public bool is_time_correct()
		{
			return utc_time_stamp >= ur_time.MIN_UR_CORRECT_TIME;
		}

		public bool sim300_any_error()
		{
			return sim300_status != 0;
		}

		/// <summary> Language key of gps_receiver_status. </summary>
		public string gps_receiver_status_string
		{
			get
			{
				switch (gps_receiver_status)
				{
					case 0: return "GpsReceiverStatusValid";
					case 1: return "GpsReceiverStatusSearching";
					case 2: return "GpsReceiverStatusError";
					case 3: return "GpsReceiverStatusOff";
					default: return "GpsReceiverStatusUnknown";
				}
			}
		}

		/// <summary> Language key of the GSM modem status. </summary>
		public string sim300_status_string
		{
			get
			{
				switch (sim300_status)
				{
					case 0: return "Sim300StatusOk";
					case 1: return "Sim300StatusNoSim";
					case 2: return "Sim300StatusNoNetwork";
					case 3: return "Sim300StatusGprsError";
					default: return "Sim300StatusUnknown";
				}
			}
		}

		/// <summary> Language key of the reset reason. </summary>
		public string reset_status_string
		{
			get
			{
				switch (reset_status)
				{
					case 0: return "ResetStatusPowerOn";
					case 1: return "ResetStatusWatchdog";
					case 2: return "ResetStatusLowVoltage";
					case 3: return "ResetStatusCommand";
					default: return "ResetStatusUnknown";
				}
			}
		}

		/// <summary> Millivolts as volts with two decimals, no unit ("12.34"). </summary>
		private static string volts_string(ushort millivolts)
		{
			return (millivolts / 1000.0).ToString("F2", CultureInfo.InvariantCulture);
		}

		public string analog_sensor1_volts_string() { return volts_string(analog_sensor1); }
		public string analog_sensor2_volts_string() { return volts_string(analog_sensor2); }
		public string analog_sensor3_volts_string() { return volts_string(analog_sensor3); }
		public string ignition_volts_string() { return volts_string(ignition_voltage); }
		public string power_supply_volts_string() { return volts_string(power_supply_voltage); }

		// The comparers return true when the sensor is unchanged from the other frame.

		public bool digital_sensor1_compare(gps_data_frame other)
		{
			return digital_sensor1_bit() == other.digital_sensor1_bit();
		}

		public bool digital_sensor2_compare(gps_data_frame other)
		{
			return digital_sensor2_bit() == other.digital_sensor2_bit();
		}

		private static bool analog_compare(ushort a, ushort b)
		{
			return Math.Abs(a - b) <= MAX_ANALOG_SENSOR_TOLERANCE_MV;
		}

		public bool analog_sensor1_compare(gps_data_frame other)
		{
			return analog_compare(analog_sensor1, other.analog_sensor1);
		}

		public bool analog_sensor2_compare(gps_data_frame other)
		{
			return analog_compare(analog_sensor2, other.analog_sensor2);
		}

		public bool analog_sensor3_compare(gps_data_frame other)
		{
			return analog_compare(analog_sensor3, other.analog_sensor3);
		}

		/// <summary> True when both digital sensors and all three analog sensors are unchanged. </summary>
		public bool all_sensors_compare(gps_data_frame other)
		{
			return digital_sensor1_compare(other) && digital_sensor2_compare(other)
				&& analog_sensor1_compare(other) && analog_sensor2_compare(other) && analog_sensor3_compare(other);
		}
	}
}
