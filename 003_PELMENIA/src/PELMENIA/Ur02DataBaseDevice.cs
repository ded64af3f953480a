/*
 * Stores devices, their GPS tracks, per-device settings and the command and answer queues, all
 * through the shared _dbConn, so Connect must have run first. GPS data is kept as byte blobs of
 * back-to-back gps_data_frame structs, which GetGPSData cuts apart again. Per-device values go
 * into devices_data through GetDeviceData and SetDeviceData, which insert or update by column
 * name. Commands are queued in command_list once per command and uid, and answers in answer_list
 * are deleted as soon as they are read.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Collections.Generic;
using Npgsql;
using NpgsqlTypes;
using drarorio;

namespace PELMENIA
{
	public static partial class Ur02DataBase
	{
		#region Devices

		private const int m_min_device_id = 1;
		/// <summary>
		/// Upper bound for FindFreeDeviceID; any candidate above it makes that method return -1.
		/// </summary>
		private const int m_max_device_id = 255;
		
		public static bool DeviceIsExist(int device_id)
		{
			using (NpgsqlCommand query = new NpgsqlCommand("SELECT device_id FROM devices WHERE device_id = :device_id LIMIT 1;", _dbConn))
			{
				query.Parameters.Add("device_id", NpgsqlDbType.Integer).Value = device_id;
				object result = query.ExecuteScalar();
				// Any row for the id counts as existing; the column value itself is not inspected.
				if(result != null)
				{
					return true;
				}
			}
			return false;
		}
		
		public static string GetDeviceDesc(int device_id)
		{
			using (NpgsqlCommand query = new NpgsqlCommand("SELECT device_desc FROM devices WHERE device_id = :device_id LIMIT 1;", _dbConn))
			{
				query.Parameters.Add("device_id", NpgsqlDbType.Integer).Value = device_id;
				object result = query.ExecuteScalar();
				// A NULL description arrives as DBNull, which is not a string, so it returns the
				// same translated not-found text as a missing device.
				if(result is string)
				return (string)result;
			}
			return string.Format(Language.Translate("DeviceWithIdNotFound"), device_id);
		}
		
		public static void UpdateDeviceNameAndDesc(int device_id, string device_name, string device_desc)
		{
			if(string.IsNullOrEmpty(device_name)) device_name = DefaultDeviceName;
			if(string.IsNullOrEmpty(device_desc)) device_desc = DefaultDeviceDesc;
			using(NpgsqlCommand cmd = new NpgsqlCommand("UPDATE devices SET device_name = :device_name, device_desc = :device_desc WHERE device_id = :device_id;", _dbConn))
			{
				cmd.Parameters.Add("device_name", NpgsqlDbType.Varchar).Value = device_name;
				cmd.Parameters.Add("device_desc", NpgsqlDbType.Text).Value = device_desc;
				cmd.Parameters.Add("device_id", NpgsqlDbType.Integer).Value = device_id;
				cmd.ExecuteNonQuery();
			}
		}
		
		/// <summary>
		/// Returns the smallest unused id next to an existing one. For ids {3,4,7}, the first query
		/// returns 2 because 3-1 is free. For ids {1,2,3}, the first query finds no gap below any
		/// id and returns NULL, so the second query returns 4. An empty table makes both queries
		/// NULL and yields 1. A result above m_max_device_id gives -1.
		/// </summary>
		public static int FindFreeDeviceID()
		{
			int result = -1;
			
			using(NpgsqlCommand query = new NpgsqlCommand(@"SELECT MIN(device_id-1) FROM devices WHERE ((device_id-1) <> ALL (SELECT device_id FROM devices)) AND device_id > 1;", _dbConn))
			{
				object query_result = query.ExecuteScalar();
				// MIN over no rows returns NULL, which arrives as DBNull and fails the int check,
				// so control falls through to the next query.
				if(query_result != null && query_result is int)
				{
					result = (int)query_result;
					return result > m_max_device_id ? -1 : result;
				}
			}
			
			using(NpgsqlCommand query = new NpgsqlCommand("SELECT MIN(device_id+1) FROM devices WHERE ((device_id+1) <> ALL (SELECT device_id FROM devices))", _dbConn))
			{
				object query_result = query.ExecuteScalar();
				if(query_result != null && query_result is int)
				{
					result = (int)query_result;
					return result > m_max_device_id ? -1 : result;
				}
			}
			
			// Reached only when neither query returns an integer, for example when the devices
			// table is empty.
			return 1;
		}
		
		public static void AddDevice(int device_id, string device_name, string device_desc)
		{
			if(string.IsNullOrEmpty(device_name)) device_name = DefaultDeviceName;
			if(string.IsNullOrEmpty(device_desc)) device_desc = DefaultDeviceDesc;
			using(NpgsqlCommand cmd = new NpgsqlCommand("INSERT INTO devices (device_id, device_name, device_desc) VALUES(:device_id, :device_name, :device_desc);", _dbConn))
			{
				cmd.Parameters.Add("device_id", NpgsqlDbType.Integer).Value = device_id;
				cmd.Parameters.Add("device_name", NpgsqlDbType.Varchar).Value = device_name;
				cmd.Parameters.Add("device_desc", NpgsqlDbType.Text).Value = device_desc;
				cmd.ExecuteNonQuery();
			}
		}
		
		/// <summary>
		/// Runs the three deletes as separate commands in this order; if one throws, the later ones
		/// are not run.
		/// </summary>
		public static void DeleteDevice(int device_id)
		{
			List<string> commands = new List<string>();
			commands.Add("DELETE FROM devices WHERE device_id = :device_id;");
			commands.Add("DELETE FROM gps_data WHERE device_id = :device_id;");
			commands.Add("DELETE FROM devices_data WHERE device_id = :device_id;");
			foreach(string str_command in commands)
			{
				using(NpgsqlCommand command = new NpgsqlCommand(str_command, _dbConn))
				{
					command.Parameters.Add("device_id", NpgsqlDbType.Integer).Value = device_id;
					command.ExecuteNonQuery();
				}
			}
		}
		
		#endregion
		
		#region GPS
		
		/// <summary>
		/// Converts the local bounds to UTC and then to UR time. It selects every blob whose id
		/// lies between the first and last row stamped inside the range. Rows in that id span with
		/// timestamps outside the range are also included. Frames with a correct time whose stamp
		/// does not increase over the previous correct frame are counted in incorrectPoints.
		/// </summary>
		public static List<gps_data_frame> GetGPSData(int deviceId, DateTime beginTimeLoc, DateTime endTimeLoc, ref uint incorrectPoints)
		{
			incorrectPoints = 0;
			uint bt = ur_time.UTCDateTimeToURTime(beginTimeLoc.ToUniversalTime());
			uint et = ur_time.UTCDateTimeToURTime(endTimeLoc.ToUniversalTime());
			// Bounds earlier than the minimum valid UR time are raised to it, so an old begin time
			// still matches the earliest valid stamps.
			if(bt < ur_time.MIN_UR_CORRECT_TIME) bt = ur_time.MIN_UR_CORRECT_TIME;
			if(et < ur_time.MIN_UR_CORRECT_TIME) et = ur_time.MIN_UR_CORRECT_TIME;
			List<gps_data_frame> gpsDataList = new List<gps_data_frame>();
			using(NpgsqlCommand cmd = new NpgsqlCommand("SELECT gps_data FROM gps_data WHERE device_id = :device_id AND id >= (SELECT MIN(id) FROM gps_data WHERE device_id = :device_id AND time_stamp >= :begin_time AND time_stamp <= :end_time) AND id <= (SELECT MAX(id) FROM gps_data WHERE device_id = :device_id AND time_stamp >= :begin_time AND time_stamp <= :end_time) ORDER BY id;", _dbConn))
			{
				cmd.Parameters.Add("device_id", NpgsqlDbType.Integer).Value = deviceId;
				// The uint is widened to Int64 so values above int.MaxValue fit the Bigint
				// parameter unchanged.
				cmd.Parameters.Add("begin_time", NpgsqlDbType.Bigint).Value = (Int64)bt;
				cmd.Parameters.Add("end_time", NpgsqlDbType.Bigint).Value = (Int64)et;
				using(NpgsqlDataReader reader = cmd.ExecuteReader())
				{
					uint last_time_stamp = 0;
					while(reader.Read())
					{
						if(!reader.IsDBNull(0))
						{
							// GetBytes with a null buffer returns the blob's total length without
							// copying.
							int n = (int)reader.GetBytes(0, 0, null, 0, 0);
							// A blob shorter than one frame ends the whole read and returns only
							// the frames collected so far.
							if(n < _gpsDataBuf.Length) return gpsDataList;
							// Rounds the length down to whole frames. If a frame were 32 bytes, a
							// 100-byte blob gives n=96 and three frames, and the trailing 4 bytes
							// are ignored.
							n = n / _gpsDataBuf.Length * _gpsDataBuf.Length;
							int offset = 0;
							do
							{
								offset += (int)reader.GetBytes(0, offset, _gpsDataBuf, 0, _gpsDataBuf.Length);
								gps_data_frame t = (gps_data_frame)RawSerialize.RawToStruct(_gpsDataBuf, typeof(gps_data_frame));
								if (t.is_time_correct())
								{
									uint s = t.utc_time_stamp;
									// The first correct frame is compared against 0; an equal or
									// earlier stamp is counted as an incorrect point.
									if(s <= last_time_stamp) incorrectPoints++;
									last_time_stamp = s;
								}
								gpsDataList.Add(t);
							} while(offset < n);
						}
					}
					// Only the last ten frames are scanned; the first one stamped after the end
					// time is cut off, together with every frame after it.
					if(gpsDataList.Count >= 10)
						for(int i = gpsDataList.Count - 10; i < gpsDataList.Count; i++)
							if(gpsDataList[i].utc_time_stamp > et)
							{
								gpsDataList.RemoveRange(i, gpsDataList.Count - i);
								break;
							}
				}
			}
			return gpsDataList;
		}
		
		#endregion
		
		#region Device data
		// Different device settings
		
		#region Base
		
		private static object GetDeviceData(int device_id, string data_name)
		{
			// The column name is formatted into the SQL text because identifiers cannot be
			// parameters. ExecuteScalar returns null when the device has no devices_data row, and
			// DBNull when the row exists but the column is NULL.
			string query_str = string.Format(@"SELECT {0} FROM devices_data WHERE device_id = :device_id LIMIT 1;", data_name);
			object result = null;
			using(NpgsqlCommand query = new NpgsqlCommand(query_str, _dbConn))
			{
				query.Parameters.Add("device_id", NpgsqlDbType.Integer).Value = device_id;
				result = query.ExecuteScalar();
			}
			return result;
		}
		
		private static void SetDeviceData(int device_id, string data_name, object data, NpgsqlDbType data_type)
		{
			// Only a missing row (null) leads to an insert. A row with a NULL column returns
			// DBNull, which is not null, so the existing row is updated.
			if(GetDeviceData(device_id, data_name) == null)
			{
				string query_str = string.Format(@"INSERT INTO devices_data (device_id, {0}) VALUES(:device_id, :data);", data_name);
				using(NpgsqlCommand query = new NpgsqlCommand(query_str, _dbConn))
				{
					query.Parameters.Add("device_id", NpgsqlDbType.Integer).Value = device_id;
					query.Parameters.Add("data", data_type).Value = data;
					query.ExecuteNonQuery();
				}
			}
			else
			{
				string query_str = string.Format(@"UPDATE devices_data SET {0} = :data WHERE device_id = :device_id;", data_name);
				using (NpgsqlCommand query = new NpgsqlCommand(query_str, _dbConn))
				{
					query.Parameters.Add("data", data_type).Value = data;
					query.Parameters.Add("device_id", NpgsqlDbType.Integer).Value = device_id;
					query.ExecuteNonQuery();
				}
			}
		}
		
		#endregion
		
		#region Fuel consumption
		
		public static float GetFuelConsumption(int device_id)
		{
			object result = GetDeviceData(device_id, "fuel_consumption_on_100km");
			// A missing row or a NULL value both read as 0.
			if(!(result is float)) return 0;
			return (float)result;
		}
		
		public static void SetFuelConsumptionOn100km(int device_id, float fuel_consumption_on_100km)
		{
			SetDeviceData(device_id, "fuel_consumption_on_100km", fuel_consumption_on_100km, NpgsqlDbType.Real);
		}
		
		#endregion
		
		#endregion

		#region UR02 commands and answers
		
		public static bool CommandListAddCommand(string command, string uid)
		{
			// A null data value is stored as an empty string by the three-argument overload.
			return CommandListAddCommand(command, uid, null);
		}
		
		public static bool CommandListAddCommand(string command, string uid, string data)
		{
			// The command is lowercased for both the lookup and the insert, while the uid is
			// matched as given. If the same command and uid are already queued, it returns false
			// and inserts nothing.
			if(string.IsNullOrEmpty(command) || string.IsNullOrEmpty(uid)) throw new ArgumentException();
			using(NpgsqlCommand query = new NpgsqlCommand("SELECT id FROM command_list WHERE command = :command AND uid = :uid LIMIT 1;", _dbConn))
			{
				query.Parameters.Add("command", NpgsqlDbType.Varchar).Value = command.ToLower();
				query.Parameters.Add("uid", NpgsqlDbType.Varchar).Value = uid;
				object result = query.ExecuteScalar();
				if(result != null)
				{
					return false;
				}
			}
			string add_query = "INSERT INTO command_list (command, uid, data) VALUES(:command, :uid, :data);";
			using(NpgsqlCommand add_cmd = new NpgsqlCommand(add_query, _dbConn))
			{
				add_cmd.Parameters.Add("command", NpgsqlDbType.Varchar).Value = command.ToLower();
				add_cmd.Parameters.Add("uid", NpgsqlDbType.Varchar).Value = uid;
				add_cmd.Parameters.Add("data", NpgsqlDbType.Varchar).Value = data != null ? data : string.Empty;
				add_cmd.ExecuteNonQuery();
			}
			return true;
		}
		
		/// <summary>
		/// On a match, it copies the data into the ref argument and deletes every matching row, so
		/// an answer can be read only once. With no row or a NULL data value, it returns false and
		/// leaves data unchanged.
		/// </summary>
		public static bool AnswerListGetAnswer(string answer, string uid, ref string data)
		{
			if(string.IsNullOrEmpty(answer) || string.IsNullOrEmpty(uid)) throw new ArgumentException();
			using(NpgsqlCommand query = new NpgsqlCommand("SELECT data FROM answer_list WHERE answer = :answer AND uid = :uid LIMIT 1;", _dbConn))
			{
				query.Parameters.Add("answer", NpgsqlDbType.Varchar).Value = answer.ToLower();
				query.Parameters.Add("uid", NpgsqlDbType.Varchar).Value = uid;
				object result = query.ExecuteScalar();
				if(result != null && result is string)
				{
					data = (string)result;
					using (NpgsqlCommand delete_query = new NpgsqlCommand("DELETE FROM answer_list WHERE answer = :answer AND uid = :uid;", _dbConn))
					{
						delete_query.Parameters.Add("answer", NpgsqlDbType.Varchar).Value = answer.ToLower();
						delete_query.Parameters.Add("uid", NpgsqlDbType.Varchar).Value = uid;
						delete_query.ExecuteNonQuery();
					}
					return true;
				}
			}
			return false;
		}
		
		#endregion

		#region UR-device settings
		
		private static char[] m_device_settings_split_chars = new char[] {';', ',', '|', ' ', '\t'};
		private static string[] m_cverify_messages = new string[]
		{
			Language.Translate("CanNotSendAuthorizationRequest"),
			Language.Translate("UnableToRouteAuthentication")
		};
		
		/// <summary>
		/// Returns null when the ur02device_config constructor rejects the stored string with an
		/// ArgumentException; other exceptions propagate.
		/// </summary>
		public static ur02device_config GetDeviceConfig(int device_id)
		{
			string config_str = null;
			using(NpgsqlCommand query = new NpgsqlCommand("SELECT device_settings FROM devices WHERE device_id = :device_id LIMIT 1;", _dbConn))
			{
				query.Parameters.Add("device_id", NpgsqlDbType.Integer).Value = device_id;
				config_str = (string)query.ExecuteScalar();
			}
			ur02device_config device_config = null;
			try
			{
				device_config = new ur02device_config(config_str);
			}
			catch(ArgumentException)
			{
			}
			return device_config;
		}
		
		public static void SetDeviceConfig(int device_id, ur02device_config device_config)
		{
			using(NpgsqlCommand query = new NpgsqlCommand("UPDATE devices SET device_settings = :device_settings WHERE device_id = :device_id;", _dbConn))
			{
				// Stores the configuration's to_string() text in the device_settings column of the
				// devices row.
				query.Parameters.Add("device_settings", NpgsqlDbType.Varchar).Value = device_config.to_string();
				query.Parameters.Add("device_id", NpgsqlDbType.Integer).Value = device_id;
				query.ExecuteNonQuery();
			}
		}
		
		#endregion
	}
}
