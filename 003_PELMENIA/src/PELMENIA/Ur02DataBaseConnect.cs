/*
 * Holds one static PostgreSQL connection that every query method in Ur02DataBase runs on. Connect
 * builds the connection string from OptForm.Settings and must be called before any query.
 * IsConnected reports the connection state, and IsSubsystemOnline checks the schema version row.
 */
using System;
using System.Data;
using System.Data.Common;
using Npgsql;
using NpgsqlTypes;
using drarorio;

namespace PELMENIA
{
	public static partial class Ur02DataBase
	{
		/// <summary>
		/// Used in place of a null or empty name by AddDevice and UpdateDeviceNameAndDesc.
		/// </summary>
		public static readonly string DefaultDeviceName = Language.Translate("NewDevice");
		public static readonly string DefaultDeviceDesc = string.Empty;
		
		#region Private members
		
		private const string _dbName = "pelmenia02";
		private static NpgsqlConnectionStringBuilder _dbConnStringBuilder = new NpgsqlConnectionStringBuilder();
		/// <summary>
		/// A single connection object reused for the class's lifetime; Connect only replaces its
		/// connection string before opening it.
		/// </summary>
		private static NpgsqlConnection _dbConn = new NpgsqlConnection();
		/// <summary>
		/// Sized to one marshalled gps_data_frame and reused for every frame GetGPSData decodes,
		/// instead of allocating a buffer per frame.
		/// </summary>
		private static readonly byte[] _gpsDataBuf = new byte[System.Runtime.InteropServices.Marshal.SizeOf(typeof(gps_data_frame))];
		
		#endregion
		
		#region Connect
		
		public static void Connect()
		{
			// Open connection with database server
			_dbConnStringBuilder.Host = OptForm.Settings.DbServer;
			_dbConnStringBuilder.Port = OptForm.Settings.DbPort;
			_dbConnStringBuilder.Database = _dbName;
			_dbConnStringBuilder.UserName = OptForm.Settings.DbUser;
			_dbConnStringBuilder.Password = OptForm.Settings.DbPassword;
			// With pooling off, Disconnect's Close ends the physical server session rather than
			// returning it to a pool.
			_dbConnStringBuilder.Pooling = false;
			_dbConnStringBuilder.SyncNotification = false;
			_dbConn.ConnectionString = _dbConnStringBuilder.ConnectionString;
			try
			{
				_dbConn.Open();
			}
			catch(Exception ex)
			{
				// Any failure to open is rethrown as CommonDbException, keeping the original
				// exception as the inner exception.
				throw new CommonDbException(ex.Message, ex);
			}
		}
		
		public static void Disconnect()
		{
			_dbConn.Close();
		}
		
		public static bool IsConnected()
		{
			// The Open, Connecting, Executing and Fetching states all count as connected.
			return _dbConn.State != ConnectionState.Broken &&
				_dbConn.State != ConnectionState.Closed;
		}
		
		public static bool IsSubsystemOnline()
		{
			try
			{
				using(NpgsqlCommand query = new NpgsqlCommand("SELECT version FROM db_version LIMIT 1;", _dbConn))
				{
					object result = query.ExecuteScalar();
					// A missing row, a NULL value or a version other than the literal gives false,
					// as does any NpgsqlException; other exception types propagate.
					if(result != null && result is string)
					{
						return (string)result == "1.0.0.0";
					}
				}
			}
			catch(NpgsqlException)
			{
			}
			return false;
		}
		
		#endregion
	}
}
