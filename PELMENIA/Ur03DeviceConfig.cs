using System;

namespace PELMENIA
{
	/// <summary>
	/// Класс, описывающий конфигурацию устройства типа 03.
	/// </summary>
	[Serializable]
	public class Ur03DeviceConfig
	{
		/// <summary>
		/// Разделители полей конфигурации в строковом представлении.
		/// </summary>
		private static char[] _splitChars = new[] { ';', ',', '|', '\t' };

		/// <summary>
		/// Интервал logging'a.
		/// </summary>
		private ushort _logInterval;

		/// <summary>
		/// Режим экономии питания.
		/// </summary>
		public bool power_save_mode;

		/// <summary>
		/// Режим экономии памяти.
		/// </summary>
		public bool memory_save_mode;

		/// <summary>
		/// Интервал коннекта.
		/// </summary>
		private ushort m_connect_interval;

		/// <summary>
		/// Флаг включения остановки двигателя.
		/// </summary>
		public bool engine_stop;

		/// <summary>
		/// Флаг включения розвода охранной группы.
		/// </summary>
		public bool alarm_button;

		/// <summary>
		/// Номер первого администратора.
		/// </summary>
		private string m_admin_tel1;

		/// <summary>
		/// Номер второго администратора.
		/// </summary>
		private string m_admin_tel2;

		/// <summary>
		/// Конструктор. Позволяет задать все поля конфигурации.
		/// </summary>
		/// <param name="_log_interval">Интервал logging'а</param>
		/// <param name="_power_save_mode">Режим экономии бортового питания устройства</param>
		/// <param name="_memory_save_mode">Режим экономии памяти (базы) устройства</param>
		/// <param name="_connect_interval">Интервал коннекта</param>
		/// <param name="_engine_stop">Включить функцию остановки двигателя</param>
		/// <param name="_alarm_button">Включить функцию розвода охранной группы</param>
		/// <param name="_admin_tel1">Номер мобильного телефона первого администратора (формат "+71234567890")</param>
		/// <param name="_admin_tel2">Номер мобильного телефона второго администратора"</param>
		public Ur03DeviceConfig(ushort _log_interval, bool _power_save_mode, bool _memory_save_mode, ushort _connect_interval, bool _engine_stop, bool _alarm_button, string _admin_tel1, string _admin_tel2)
		{
			// Goes through the property setters, so out-of-range values throw.
			LogInterval = _log_interval;
			power_save_mode = _power_save_mode;
			memory_save_mode = _memory_save_mode;
			connect_interval = _connect_interval;
			engine_stop = _engine_stop;
			alarm_button = _alarm_button;
			admin_tel1 = _admin_tel1;
			admin_tel2 = _admin_tel2;
		}

		/// <summary>
		/// Конструктор. Позволяет заполнить все поля конфигурации из строкового представления.
		/// </summary>
		/// <param name="config_string">Строка-конфигурация</param>
		public Ur03DeviceConfig(string config_string)
		{
			// Never throws; an unparsable string leaves the configuration cleared and IsEmpty
			// true.
			FromString(config_string);
		}

		/// <summary>
		/// Конструктор по умолчанию. Создает перечень полей конфигурации со следующими значениями:
		/// <param name="log_interval">Интервал logging'а - 60 секунд</param>
		/// <param name="power_save_mode">Режим экономии бортового питания устройства - выключен</param>
		/// <param name="memory_save_mode">Режим экономии памяти - выключен</param>
		/// <param name="connect_interval">Интервал коннекта - 10 минут</param>
		/// <param name="engine_stop">Включить функцию остановки двигателя - выключено</param>
		/// <param name="alarm_button">Включить функцию розвода охранной группы - выключена</param>
		/// <param name="admin_tel1">Номер мобильного телефона первого администратора - ""</param>
		/// <param name="admin_tel2">Номер мобильного телефона второго администратора" - ""</param>
		/// </summary>
		public Ur03DeviceConfig()
		{
			// Log interval is in seconds; connect interval is in minutes.
			LogInterval = 60;
			power_save_mode = false;
			memory_save_mode = false;
			connect_interval = 10;
			engine_stop = false;
			alarm_button = false;
			admin_tel1 = string.Empty;
			admin_tel2 = string.Empty;
		}

		/// <summary>
		/// Константное свойство. Возвращает максимальное значение интервала logging'а.
		/// </summary>
		public static ushort MaxLogIntervalInSec
		{
			get
			{
				// 4095 = 0xFFF, the 12 low bits of the packed field. Bits 12 and 13 carry the two
				// save modes.
				return 4095;
			}
		}

		/// <summary>
		/// Константное свойство. Возвращает максимальное значение интервала коннекта.
		/// </summary>
		public static ushort MaxConnectIntervalInMin
		{
			get
			{
				// 1440 minutes is 24 hours.
				return 1440;
			}
		}

		/// <summary>
		/// Доступ к значению интервала logging'а.
		/// </summary>
		/// <value>Значение интервала logging'а</value>
		public ushort LogInterval
		{
			get
			{
				return _logInterval;
			}
			set
			{
				// Zero is rejected here; only Clear can store 0.
				if (value == 0 || value > MaxLogIntervalInSec) throw new ArgumentOutOfRangeException();
				_logInterval = value;
			}
		}

		/// <summary>
		/// Доступ к значению интервала коннекта.
		/// </summary>
		/// <value>Значение интервала коннекта в минутах</value>
		public ushort connect_interval
		{
			get
			{
				return m_connect_interval;
			}
			set
			{
				// Zero is allowed and means real-time mode.
				if (value > MaxConnectIntervalInMin) throw new ArgumentOutOfRangeException();
				m_connect_interval = value;
			}
		}

		/// <summary>
		/// Доступ к номеру первого администратора.
		/// </summary>
		/// <value>Номер первого администратора</value>
		/// <exception cref="ArgumentException">Выбрасывается если установленный номер равен null или превышает допустимую длину.</exception>
		public string admin_tel1
		{
			get
			{
				return m_admin_tel1;
			}
			set
			{
				// Up to 14 characters; an empty string is allowed.
				if (value == null || value.Length > 14) throw new ArgumentException();
				m_admin_tel1 = value;
			}
		}

		/// <summary>
		/// Доступ к номеру второго администратора.
		/// </summary>
		/// <value>Номера второго администратора</value>
		/// <exception cref="ArgumentException">Выбрасывается если установленный номер равен null или превышает допустимую длину.</exception>
		public string admin_tel2
		{
			get
			{
				return m_admin_tel2;
			}
			set
			{
				if (value == null || value.Length > 14) throw new ArgumentException();
				m_admin_tel2 = value;
			}
		}

		/// <summary>
		/// Очистка текущей конфигурации (сброс значений полей конфигурации).
		/// </summary>
		private void Clear()
		{
			// Writes the backing fields directly, bypassing the setters that reject 0 and null.
			_logInterval = 0;
			power_save_mode = memory_save_mode = false;
			m_connect_interval = 0;
			engine_stop = alarm_button = false;
			m_admin_tel1 = m_admin_tel2 = null;
		}

		/// <summary>
		/// Проверка конфигурации на "пустоту".
		/// </summary>
		/// <returns>Истина, если конфигурация(перечень полей конфигурации) "пустая".</returns>
		/// <remarks>Пустота определяется следующими условиями: LogInterval равен 0sec, выключены  режим экономии бортового питания устройства и режима экономии памяти (базы) устройства,
		/// интервал коннекта равен 0min, функции остановки двигателя и розвода охранной группы отключены, номера первого и второго адинистраторов пусты.</remarks>
		public bool IsEmpty()
		{
			// LogInterval can be 0 only after Clear, including after a failed parse.
			return LogInterval == 0 && !power_save_mode &&
				   !memory_save_mode && connect_interval == 0 &&
				   !engine_stop && !alarm_button && string.IsNullOrEmpty(admin_tel1) &&
				   string.IsNullOrEmpty(admin_tel2);
		}

		/// <summary>
		/// Определение режима real-time.
		/// </summary>
		/// <returns>Истина, если устройство находится в режиме real-time.</returns>
		/// <remarks>Режим real-time определяется условиями: конфигурация не IsEmpty(), интервал коннекта равен 0 минут.</remarks>
		public bool IsRealTimeMode()
		{
			return !IsEmpty() && connect_interval == 0;
		}

		/// <summary>
		/// Перевести текущую конфигурацию в конфигурацию, сформированную по строке.
		/// </summary>
		/// <param name="configString">Строка-конфигурация.</param>
		public void FromString(string configString)
		{
			try
			{
				if (string.IsNullOrEmpty(configString)) throw new ArgumentNullException();
				// Any of ; , | or tab separates fields, and consecutive separators yield empty
				// fields.
				string[] items = configString.Trim().Split(_splitChars);
				// At least 6 fields are required; extra fields are ignored.
				if (items.Length < 6) throw new ArgumentException();
				// Packed field: bits 0..11 hold the interval, bit 12 power save, bit 13 memory
				// save. Example: 4156 = 0x103C gives interval 60 with power save on.
				ushort value = ushort.Parse(items[0]);
				// A masked interval of 0 throws, which clears the whole configuration.
				LogInterval = (ushort)(value & 0xfff);
				power_save_mode = (value & 0x1000) == 0x1000;
				memory_save_mode = (value & 0x2000) == 0x2000;
				// A value over 1440 throws and clears the configuration.
				connect_interval = ushort.Parse(items[1]);
				// item[2] - устарело
				byte value2 = byte.Parse(items[3]);
				// Bit 0 is engine stop and bit 1 is the alarm button; 3 sets both.
				engine_stop = (value2 & 0x1) == 1;
				alarm_button = (value2 & 0x2) == 2;
				// A number longer than 14 characters throws and clears the configuration.
				admin_tel1 = items[4];
				admin_tel2 = items[5];
			}
			catch
			{
				// Any failure, even partway through, resets every field, so no partly parsed
				// values survive.
				Clear();
			}
		}

		/// <summary>
		/// Получить строковое представление конфигурации.
		/// </summary>
		/// <returns>Строка вида "интервал и режимы;интервал коннекта;0;флаги;номер1;номер2".</returns>
		public override string ToString()
		{
			// The inverse of FromString, and the third field is always 0. Example: 60 s, power
			// save, 10 min, alarm only gives "4156;10;0;2;tel1;tel2". A cleared configuration
			// gives "0;0;0;0;;", which parses back to a cleared configuration.
			return string.Format("{0};{1};0;{2};{3};{4}", LogInterval | (power_save_mode ? 0x1000 : 0) |
															(memory_save_mode ? 0x2000 : 0),
												   connect_interval,
												   (engine_stop ? 1 : 0) | (alarm_button ? 2 : 0),
												   m_admin_tel1,
												   m_admin_tel2);
		}
	}
}
