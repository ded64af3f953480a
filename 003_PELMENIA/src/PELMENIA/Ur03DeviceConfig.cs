/*
 * Holds one device configuration and converts it to and from a separated text line. Property
 * setters enforce ranges, and the text packs settings into bit fields: the first number carries
 * the log interval in its low 12 bits plus the two save-mode flags in bits 12 and 13, and the
 * fourth carries engine_stop and alarm_button. FromString doesn't throw to the caller; bad input
 * leaves the object empty, which IsEmpty reports.
 */
using System;

namespace PELMENIA
{
    /// <summary>
    /// Класс для конфигурации ur0301 устройства.
    /// </summary>
    [Serializable]
    public class Ur03DeviceConfig
    {
        /// <summary>
        /// Any of these separators is accepted between fields when parsing; ToString always writes
        /// semicolons.
        /// </summary>
        static char[] _splitChars = { ';', ',', '|', '\t' };

        #region Public section

        public bool power_save_mode;
        public bool memory_save_mode;

        ushort _logInterval;
        public ushort LogInterval
        {
            get { return _logInterval; }
            set
            {
                // Valid range is 1…4095, the largest value the 12-bit field in the text format can
                // hold.
                if (value == 0 || value > MaxLogIntervalInSec) throw new ArgumentOutOfRangeException();
                _logInterval = value;
            }
        }

        ushort m_connect_interval;
        public ushort connect_interval
        {
            get { return m_connect_interval; }
            set
            {
                // 0 is allowed and, on a non-empty config, makes IsRealTimeMode true.
                if (value > MaxConnectIntervalInMin) throw new ArgumentOutOfRangeException();
                m_connect_interval = value;
            }
        }
        public bool engine_stop;
        public bool alarm_button;

        string m_admin_tel1;
        public string admin_tel1
        {
            get { return m_admin_tel1; }
            set
            {
                // Null is rejected but an empty string is allowed, which the parameterless
                // constructor relies on.
                if (value == null || value.Length > 14) throw new ArgumentException();
                m_admin_tel1 = value;
            }
        }

        string m_admin_tel2;
        public string admin_tel2
        {
            get { return m_admin_tel2; }
            set
            {
                if (value == null || value.Length > 14) throw new ArgumentException();
                m_admin_tel2 = value;
            }
        }

        public Ur03DeviceConfig(ushort _log_interval, bool _power_save_mode, bool _memory_save_mode, ushort _connect_interval, bool _engine_stop, bool _alarm_button, string _admin_tel1, string _admin_tel2)
        {
            this.LogInterval = _log_interval;
            this.power_save_mode = _power_save_mode;
            this.memory_save_mode = _memory_save_mode;
            this.connect_interval = _connect_interval;
            this.engine_stop = _engine_stop;
            this.alarm_button = _alarm_button;
            this.admin_tel1 = _admin_tel1;
            this.admin_tel2 = _admin_tel2;
        }

        public Ur03DeviceConfig(String config_string)
        {
            this.FromString(config_string);
        }

        public Ur03DeviceConfig()
        {
            this.LogInterval = 60;
            this.power_save_mode = false;
            this.memory_save_mode = false;
            this.connect_interval = 10;
            this.engine_stop = false;
            this.alarm_button = false;
            this.admin_tel1 = String.Empty;
            this.admin_tel2 = String.Empty;
        }

        public static ushort MaxLogIntervalInSec
        {
            get { return 4095; }
        }

        public static ushort MaxConnectIntervalInMin
        {
            get { return 1440; }
        }

        private void Clear()
        {
            // Writes the backing fields directly because the setters would reject the zero
            // interval and null numbers; afterwards IsEmpty is true.
            _logInterval = 0;
            this.power_save_mode = this.memory_save_mode = false;
            m_connect_interval = 0;
            this.engine_stop = this.alarm_button = false;
            this.m_admin_tel1 = this.m_admin_tel2 = null;
        }

        public bool IsEmpty()
        {
            return (LogInterval == 0 && this.power_save_mode == false && this.memory_save_mode == false && connect_interval == 0 && this.engine_stop == false && this.alarm_button == false && String.IsNullOrEmpty(this.admin_tel1) && String.IsNullOrEmpty(this.admin_tel2));
        }

        public bool IsRealTimeMode()
        {
            return (!IsEmpty() && this.connect_interval == 0);
        }

        public void FromString(string configString)
        {
            try
            {
                if (String.IsNullOrEmpty(configString))
                {
                    throw new ArgumentNullException();
                }
                var values = configString.Trim().Split(_splitChars);
                if (values.Length < 6)
                {
                    throw new ArgumentException();
                }

                // Example: "4156;10;0;3;;" gives 4156 = 4096 + 60, so LogInterval 60 with
                // power_save_mode set, connect_interval 10, both flags from 3 and empty numbers;
                // the third field is never read.
                var iv = ushort.Parse(values[0]);
                // A value with zero low bits, e.g. 4096, makes the setter throw, which ends in
                // Clear.
                LogInterval = (ushort)(iv & 0xFFF);
                this.power_save_mode = (iv & (1 << 12)) == (1 << 12);
                this.memory_save_mode = (iv & (1 << 13)) == (1 << 13);

                this.connect_interval = ushort.Parse(values[1]);

                var bv = byte.Parse(values[3]);
                this.engine_stop = (bv & 1) == 1;
                this.alarm_button = (bv & 2) == 2;

                this.admin_tel1 = values[4];
                this.admin_tel2 = values[5];
            }
            catch
            {
                // Resets every field, including those already assigned earlier in the parse, so a
                // failed parse leaves no partial config.
                Clear();
            }
        }

        public override string ToString()
        {
            // Reverses FromString's packing and writes 0 in the unread third field, e.g. the
            // default config becomes "60;10;0;0;;".
            var config = string.Format("{0};{1};0;{2};{3};{4}",
                LogInterval | (this.power_save_mode ? 1 << 12 : 0) | (this.memory_save_mode ? 1 << 13 : 0),
                this.connect_interval,
                ((this.engine_stop) ? 1 : 0) | ((this.alarm_button) ? 2 : 0),
                this.m_admin_tel1,
                this.m_admin_tel2
                );
            return config;
        }

        #endregion Public section
    }
}
