using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;

namespace PELMENIA
{
	/// <summary>
	/// Класс, описывающий зону в конфигурациях.
	/// </summary>
	[Serializable]
	public class Zone
	{
		/// <summary>
		/// Класс, описывающий временные ограничения для зоны.
		/// </summary>
		[Serializable]
		public class WorkingTimeInfo
		{
			/// <summary>
			/// Класс, описывающий рабочие дни недели
			/// </summary>
			[Serializable]
			public class WorkingDaysArray
			{
				/// <summary>
				/// Названия дней недели
				/// </summary>
				private static readonly string[] _dayNames = { Language.Translate("DayMon"),
															   Language.Translate("DayTue"),
															   Language.Translate("DayWed"),
															   Language.Translate("DayThu"),
															   Language.Translate("DayFri"),
															   Language.Translate("DaySat"),
															   Language.Translate("DaySun") };

				/// <summary>
				/// Рабочие дни на неделе, начиная с воскресенья
				/// </summary>
				private readonly bool[] _workingDays = { false, true, true, true, true, true, false };

				/// <summary>
				/// Основной конструктор.
				/// Дни недели устанавливаются по умолчанию (Пн-Пт - рабочие, Сб-Вс - выходные).
				/// </summary>
				public WorkingDaysArray()
				{
				}

				/// <summary>
				/// Конструктор, задающий дни недели
				/// </summary>
				/// <param name="workingDaysValue">Рабочие дни на неделе, начиная с воскресенья</param>
				public WorkingDaysArray(bool[] workingDaysValue)
				{
					// Same rules as SetWorkingDays: null leaves no working day at all, and a
					// length other than 7 throws.
					SetWorkingDays(workingDaysValue);
				}

				/// <summary>
				/// Возвращает строку в формате "day1:day2:day3:...:dayN"
				/// </summary>
				/// <returns>Строка в формате "day1:day2:day3:...:dayN"</returns>
				public override string ToString()
				{
					return ToString(":");
				}

				/// <summary>
				/// Возвращает строку в формате "day1*separator*day2*separator*day3*separator*...*separator*dayN"
				/// </summary>
				/// <param name="separator">Разделитель дней недели</param>
				/// <returns>Строка в формате "day1*separator*day2*separator*day3*separator*...*separator*dayN"</returns>
				public string ToString(string separator)
				{
					StringBuilder sb = new StringBuilder();
					// Storage starts with Sunday but the text starts with Monday: slots 1..6 map
					// to names 0..5, and Sunday is appended last. Example:
					// {false,true,false,true,false,false,true} gives "Mon:Wed:Sat" in translated
					// names.
					for (int i = 1; i < 7; i++)
					{
						if (_workingDays[i])
						{
							sb.AppendFormat("{0}{1}", _dayNames[i - 1], separator);
						}
					}
					if (_workingDays[0])
					{
						sb.AppendFormat("{0}{1}", _dayNames[6], separator);
					}
					if (sb.Length > 0)
					{
						// Drops the trailing separator after the last day. With no working days
						// the result is an empty string.
						sb.Length -= 1;
					}
					return sb.ToString();
				}

				/// <summary>
				/// Устанавливает рабочие дни на неделе
				/// </summary>
				/// <param name="workingDaysValue">Рабочие дни на неделе, начиная с воскресенья</param>
				public void SetWorkingDays(bool[] workingDaysValue)
				{
					if (workingDaysValue == null)
					{
						// Null clears every day rather than restoring the Monday to Friday
						// default.
						Array.Clear(_workingDays, 0, _workingDays.Length);
						return;
					}
					if (workingDaysValue.Length != _workingDays.Length)
					{
						throw new ArgumentException("Incorrect WorkingDays length");
					}
					// Copies the values, so later changes to the caller's array do not affect this
					// instance.
					Array.Copy(workingDaysValue, _workingDays, _workingDays.Length);
				}

				/// <summary>
				/// Устанавливает рабочие дни на неделе
				/// </summary>
				/// <param name="workingDaysIndices">Индексы рабочих дней (0 - Пн, 1 - Вт, ... , 6 - Вс)</param>
				public void SetWorkingDays(IEnumerable workingDaysIndices)
				{
					SetWorkingDays(workingDaysIndices, true);
				}

				/// <summary>
				/// Устанавливает рабочие дни на неделе
				/// </summary>
				/// <param name="workingDaysIndices">Индексы рабочих дней (0 - Пн, 1 - Вт, ... , 6 - Вс)</param>
				/// <param name="mondayIsFirstDay">Если истинно, то Пн - первый день недели, иначе - Вс</param>
				public void SetWorkingDays(IEnumerable workingDaysIndices, bool mondayIsFirstDay)
				{
					var indexEnumerator = workingDaysIndices.GetEnumerator();
					// Days not listed become non-working; a repeated index just sets the same day
					// again.
					Array.Clear(_workingDays, 0, _workingDays.Length);
					while (indexEnumerator.MoveNext())
					{
						// Elements must be boxed ints, or the cast throws. Monday-first indices
						// 0..5 go to slots 1..6 and 6 goes to slot 0 (Sunday); otherwise the index
						// is used as Sunday-first. Example: {0,4,6} sets Mon, Fri, Sun. An index
						// outside the range throws.
						_workingDays[mondayIsFirstDay ? (int)indexEnumerator.Current != 6 ? (int)indexEnumerator.Current + 1 : 0 : (int)indexEnumerator.Current] = true;
					}
				}

				/// <summary>
				/// Доступ к рабочим дням на неделе
				/// </summary>
				/// <param name="day">Запрашиваемый день недели</param>
				/// <returns>false если выходной, true - если рабочий</returns>
				public bool this[DayOfWeek day]
				{
					get
					{
						// DayOfWeek values run from Sunday = 0, the same order as the storage, so
						// the cast indexes directly.
						return _workingDays[(int)day];
					}
					set
					{
						_workingDays[(int)day] = value;
					}
				}

				/// <summary>
				/// Доступ к рабочим дням на неделе
				/// </summary>
				/// <param name="day">Номер запрашиваемого дня, начиная с воскресенья</param>
				/// <returns>false если выходной, true - если рабочий</returns>
				public bool this[int day]
				{
					get
					{
						// Sunday-first index, 0..6.
						return _workingDays[day];
					}
					set
					{
						_workingDays[day] = value;
					}
				}
			}

			private bool _enabled;
			private DateTime _timeBeginUTC;
			private DateTime _timeEndUTC;
			private bool _useWorkingDays;

			private WorkingDaysArray _workingDays = new WorkingDaysArray();

			/// <summary>
			/// Основной конструктор.
			/// По умолчанию интервал - 1 час, начиная с текущего времени.
			/// </summary>
			public WorkingTimeInfo()
			{
				DateTime dt = DateTime.UtcNow;
				// Only whole seconds are removed: 10:15:42.300 becomes 10:15:00.300.
				dt = dt.AddSeconds(-dt.Second);
				// Between 23:00 and 24:00 UTC the hour crosses midnight, which working days reject.
				if (!SetTimeInterval(dt, dt.AddHours(1), true))
				{
					SetTimeInterval(dt, dt.AddHours(1), false);
				}
			}

			/// <summary>
			/// Конструктор, задающий интервал.
			/// </summary>
			/// <param name="timeBeginUTC">Время начала интервала в UTC</param>
			/// <param name="timeEndUTC">Время конца интервала в UTC</param>
			/// <param name="useWorkingDays">Если истинно время интервала рассматривается на рабочих днях</param>
			public WorkingTimeInfo(DateTime timeBeginUTC, DateTime timeEndUTC, bool useWorkingDays)
			{
				// If the interval is rejected, the fields keep their default values.
				SetTimeInterval(timeBeginUTC, timeEndUTC, useWorkingDays);
			}

			/// <summary>
			/// Задать время интервала
			/// </summary>
			/// <param name="timeBeginUTC">Время начала интервала в UTC</param>
			/// <param name="timeEndUTC">Время конца интервала в UTC</param>
			/// <param name="useWorkingDays">Если истинно время интервала рассматривается на рабочих днях</param>
			/// <returns>Удача или провал</returns>
			public bool SetTimeInterval(DateTime timeBeginUTC, DateTime timeEndUTC, bool useWorkingDays)
			{
				// With working days, only the time of day is compared and the dates are ignored,
				// so 22:00 to 02:00 is rejected. Without working days, full timestamps are
				// compared. Equal begin and end are rejected in both modes.
				bool b = useWorkingDays ? timeBeginUTC.TimeOfDay < timeEndUTC.TimeOfDay : timeBeginUTC < timeEndUTC;
				// On failure nothing changes, including the working-days flag.
				if (b)
				{
					_timeBeginUTC = timeBeginUTC;
					_timeEndUTC = timeEndUTC;
					_useWorkingDays = useWorkingDays;
				}
				return b;
			}

			/// <summary>
			/// Доступ к состоянию интервала
			/// </summary>
			/// <value>Если истинно интервал учитывается при проверке управляющего условия</value>
			public bool Enabled
			{
				get
				{
					return _enabled;
				}
				set
				{
					_enabled = value;
				}
			}

			/// <summary>
			/// Доступ к времени начала интервала
			/// </summary>
			/// <value>Время начала интервала в UTC</value>
			public DateTime TimeBeginUTC
			{
				get
				{
					return _timeBeginUTC;
				}
			}

			/// <summary>
			/// Доступ к времени конца интервала
			/// </summary>
			/// <value>Время конца интервала в UTC</value>
			public DateTime TimeEndUTC
			{
				get
				{
					return _timeEndUTC;
				}
			}

			/// <summary>
			/// Доступ к состоянию рабочих дней
			/// </summary>
			/// <value>Если истинно, то рабочие дни на неделе учитываются при принятии решения о попадании во временной интервал</value>
			public bool UseWorkingDays
			{
				get
				{
					return _useWorkingDays;
				}
			}

			/// <summary>
			/// Доступ к рабочим дням недели
			/// </summary>
			/// <value>Вектор рабочих дней недели</value>
			public WorkingDaysArray WorkingDays
			{
				get
				{
					return _workingDays;
				}
			}

			/// <summary>
			/// Возвращает строку с описанием ограничений зоны по времени
			/// </summary>
			/// <returns>Строка</returns>
			public override string ToString()
			{
				if (!_enabled)
				{
					return Language.Translate("Constantly");
				}
				if (!_useWorkingDays)
				{
					// Times are stored in UTC and shown in local time.
					return string.Format("{0} - {1}", _timeBeginUTC.ToLocalTime().ToString("dd.MM.yyyy HH:mm"), _timeEndUTC.ToLocalTime().ToString("dd.MM.yyyy HH:mm"));
				}
				return string.Format("{0} - {1}, {2}", _timeBeginUTC.ToLocalTime().ToString("HH:mm"), _timeEndUTC.ToLocalTime().ToString("HH:mm"), _workingDays.ToString());
			}
		}

		/// <summary>
		/// Прозрачный цвет
		/// </summary>
		[NonSerialized]
		private static readonly Color _transparentColor = Color.FromArgb(0);

		// Disable color
		[NonSerialized]
		private static readonly Color _disabledColor = Color.Gray;

		/// <summary>
		/// Контур зоны, используемый при проверке попадания точек
		/// </summary>
		[NonSerialized]
		private GraphicsPath _graphicsPath;

		/// <summary>
		/// Объект, описывающий рисование многоугольника с подсветкой
		/// </summary>
		[NonSerialized]
		private HatchBrush _hatchBrush;

		/// <summary>
		/// Объект, описывающий рисование многоугольника с подсветкой (in disable mode)
		/// </summary>
		[NonSerialized]
		private HatchBrush _disabledHatchBrush;

		private bool _enabled = true;

		private bool _visible = true;

		/// <summary>
		/// New zones get the same translated name, and because Equals compares names only, they
		/// compare equal.
		/// </summary>
		private string _name = Language.Translate("NewZone");

		private Color _brushColor = Color.FromArgb(0, 128, 255);
		private HatchStyle _brushHatchStyle = HatchStyle.DottedGrid;

		private readonly List<WGS84Point> _wgsPoints = new List<WGS84Point>();

		private readonly WorkingTimeInfo _workingTime = new WorkingTimeInfo();

		private readonly List<int> _ur02DeviceList = new List<int>();

		private readonly List<IMEI> _ur03DeviceList = new List<IMEI>(); 

		/// <summary>
		/// Конструктор по умолчанию.
		/// </summary>
		public Zone()
		{
		}

		/// <summary>
		/// Конструктор создания зоны. Позволяет задать имя зоне.
		/// </summary>
		/// <param name="uniqueName">Имя зоны</param>
		public Zone(string uniqueName)
		{
			_name = uniqueName;
		}

		/// <summary>
		/// Доступ к состоянию зоны.
		/// </summary>
		/// <value>Истинно, если зона участвует в проверке неисправностей.</value>
		public bool Enabled
		{
			get
			{
				return _enabled;
			}
			set
			{
				_enabled = value;
			}
		}

		/// <summary>
		/// Доступ к видимости зоны.
		/// </summary>
		/// <value>Истинно, если зона видна на карте.</value>
		public bool Visible
		{
			get
			{
				return _visible;
			}
			set
			{
				_visible = value;
			}
		}

		/// <summary>
		/// Доступ к наименованию зоны.
		/// </summary>
		/// <value>Уникальное наименование зоны на сервере.</value>
		/// <exception cref="ArgumentNullException">Выбрасывается если наименование зоны пустое</exception>
		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				if (string.IsNullOrEmpty(value)) throw new ArgumentNullException();
				_name = value;
			}
		}

		/// <summary>
		/// Доступ к цвету контура зоны.
		/// </summary>
		/// <value>Цвет границы зоны.</value>
		public Color BrushColor
		{
			get
			{
				return _brushColor;
			}
			set
			{
				_brushColor = value;
			}
		}

		/// <summary>
		/// Доступ к стилю контура зоны.
		/// </summary>
		/// <value>Стиль границы зоны.</value>
		public HatchStyle BrushHatchStyle
		{
			get
			{
				return _brushHatchStyle;
			}
			set
			{
				_brushHatchStyle = value;
			}
		}

		/// <summary>
		/// Доступ к кисти, используемой для рисования контура зоны.
		/// </summary>
		/// <value>Кисть для рисования контура зоны.</value>
		public Brush Brush
		{
			get
			{
				if (_hatchBrush == null)
				{
					_hatchBrush = new HatchBrush(_brushHatchStyle, _brushColor, _transparentColor);
					return _hatchBrush;
				}
				// Rebuilds the brush when the colour or style has changed. Colours are compared by
				// ARGB because Color equality also compares the colour's name. The previous brush
				// is disposed, so callers must not keep it.
				if (_hatchBrush.ForegroundColor.ToArgb() != _brushColor.ToArgb() || _hatchBrush.HatchStyle != _brushHatchStyle)
				{
					_hatchBrush.Dispose();
					_hatchBrush = new HatchBrush(_brushHatchStyle, _brushColor, _transparentColor);
				}
				return _hatchBrush;
			}
		}

		public Brush DisabledBrush
		{
			get
			{
				if (_disabledHatchBrush == null)
				{
					_disabledHatchBrush = new HatchBrush(_brushHatchStyle, _disabledColor, _transparentColor);
					return _disabledHatchBrush;
				}
				// Only the style is checked; the colour is always the fixed gray.
				if (_disabledHatchBrush.HatchStyle != _brushHatchStyle)
				{
					_disabledHatchBrush.Dispose();
					_disabledHatchBrush = new HatchBrush(_brushHatchStyle, _disabledColor, _transparentColor);
				}
				return _disabledHatchBrush;
			}
		}

		/// <summary>
		/// Доступ к WGS84 точкам зоны.
		/// </summary>
		/// <value>Коллекция WGS84 точек зоны.</value>
		/// <remarks>Зона обязательно должна иметь как минимум 3 точки!</remarks>
		public List<WGS84Point> WgsPoints
		{
			get
			{
				return _wgsPoints;
			}
		}

		/// <summary>
		/// Доступ к точкам зоны в оконных координатах.
		/// </summary>
		/// <value>Коллекция точек зоны в оконных координатах.</value>
		/// <remarks>Зона обязательно должна иметь как минимум 3 точки!</remarks>
		public List<Point> WindowPoints
		{
			get
			{
				// Returns null when there are no points or no main form, so callers must handle
				// null. A list with fewer than 3 points is still returned.
				if (_wgsPoints.Count == 0 || Program.MF == null)
				{
					return null;
				}

				var points = new List<Point>(_wgsPoints.Count);

				foreach (var point in _wgsPoints)
				{
					// Projected from the map's current state on every access; nothing is cached.
					points.Add(Program.MF.Map.WGS84PointToWindowPoint(point));
				}

				return points;
			}
		}

		/// <summary>
		/// Доступ к управляющему условию по времени
		/// </summary>
		/// <value>Ограничения зоны по времени</value>
		public WorkingTimeInfo WorkingTime
		{
			get
			{
				return _workingTime;
			}
		}

		/// <summary>
		/// Доступ к списку устройств типа 02
		/// </summary>
		/// <value>Индексы устройств типа 02</value>
		public List<int> Ur02DeviceList
		{
			get
			{
				return _ur02DeviceList;
			}
		}

		/// <summary>
		/// Доступ к списку устройств типа 03
		/// </summary>
		/// <value>IMEI устройств типа 03</value>
		public List<IMEI> Ur03DeviceList
		{
			get
			{
				return _ur03DeviceList;
			}
		}

		/// <summary>
		/// Сбрасывает кэш, используемый при проверке попадания точек в полигон
		/// </summary>
		public void ResetGraphicsPath()
		{
			// Empties the path so PointCount becomes 0 and the next IsPointInside rebuilds it.
			// Call this after moving a point, because the rebuild check compares only point
			// counts.
			if (_graphicsPath != null) _graphicsPath.Reset();
		}

		/// <summary>
		/// Попадает ли точка в зону
		/// </summary>
		/// <param name="wgsPoint">Координаты WGS84 точки</param>
		/// <returns>
		///     <list type="bullet">
		///         <item>false - точка не внутри контура зоны или у зоны меньше 3 точек</item>
		///         <item>true - точка внутри контура зоны</item>
		///     </list>
		/// </returns>
		public bool IsPointInside(WGS84Point wgsPoint)
		{
			if (_wgsPoints.Count < 3) return false;
			if (_graphicsPath == null) _graphicsPath = new GraphicsPath();
			// The path is rebuilt only when the point count differs, so editing a point in place
			// keeps the old outline until ResetGraphicsPath is called.
			if (_graphicsPath.PointCount != _wgsPoints.Count)
			{
				var points = new Point[_wgsPoints.Count];
				for (int i = 0; i < _wgsPoints.Count; i++)
				{
					// Zone and tested point are both projected at zoom 17 and rounded to integers,
					// so they share one pixel grid. Change both calls together.
					points[i] = MapUtil.LatLonToMercatorPoint(_wgsPoints[i], 17).ToPoint();
				}
				_graphicsPath.Reset();
				_graphicsPath.AddPolygon(points);
			}
			// IsVisible uses the path's default alternate fill mode, so a self-crossing outline is
			// tested by even-odd parity.
			return _graphicsPath.IsVisible(MapUtil.LatLonToMercatorPoint(wgsPoint, 17).ToPoint());
		}

		/// <summary>
		/// Сравнение зон
		/// </summary>
		/// <param name="obj">Зона для сравнения</param>
		/// <returns>Истина, если зоны равны, иначе - ложь.</returns>
		public override bool Equals(object obj)
		{
			// Equality uses the name only; points, colours and time limits are ignored. This must
			// stay consistent with GetHashCode.
			return this == obj || (obj is Zone && ((Zone)obj)._name == _name);
		}

		/// <summary>
		/// Возвращает хэш-код зоны
		/// </summary>
		/// <returns>Хэш-код (имя зоны)</returns>
		public override int GetHashCode()
		{
			// Requires a non-null name.
			return _name.GetHashCode();
		}

		/// <summary>
		/// Возвращает строку с описанием зоны.
		/// </summary>
		/// <returns>Имя зоны и время.</returns>
		public override string ToString()
		{
			// The time limit is appended only when it is enabled.
			return _workingTime.Enabled ? string.Format("{0}; {1}", _name, WorkingTime.ToString()) : _name;
		}
	}
}
