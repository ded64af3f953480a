using System;

namespace PELMENIA
{
    /// <summary>
    /// Класс, описывающий устройство третьего типа.
    /// </summary>
    public class Ur03Device
    {
        public override string ToString()
        {
            return string.Format("{0}, {1}", Imei, Name);
        }

		public string ToString(bool extended)
		{
			if (extended)
			{
				// The translated mask takes four placeholders: IMEI, name, firmware version and
				// last online local time.
				return string.Format(Language.Translate("MaskImeiSoftwareVersionAndLastActive"), Imei, Name, FwVersion, LastOnlineTimeUTC.ToLocalTime().ToString("dd.MM.yyyy HH:mm"));
			}
			return ToString();
		}

		public Ur03Device()
        {
            // Imei may be null here; ToString then prints an empty IMEI part.
            Imei = null;
            Name = string.Empty;
            Desc = string.Empty;
			UsrConfig = null;
			DevConfig = null;
            AuthWarningText = string.Empty;
            Reinit = false;
            Online = false;
        	FwVersion = null;
			LastOnlineTimeUTC = new DateTime(0);
            _lastPositionList = new GpsDataFrameList();
        }

        /// <summary>
        /// Конструктор устройства.
        /// </summary>
        public Ur03Device(IMEI _imei)
        {
            // Unlike the parameterless constructor, this leaves Desc and FwVersion null and
            // LastOnlineTimeUTC at its default value.
            Imei = _imei;
            Name = string.Empty;
			UsrConfig = null;
			DevConfig = null;
            AuthWarningText = string.Empty;
            Reinit = false;
            Online = false;
            _lastPositionList = new GpsDataFrameList();
        }

        /// <summary>
        /// IMEI устройства.
        /// </summary>
        public IMEI Imei;

        /// <summary>
        /// Пользовательское имя устройства.
        /// </summary>
        public string Name;

        /// <summary>
        /// Пользовательское описание устройства.
        /// </summary>
        public string Desc;

        /// <summary>
        /// Конфигурация устройства, заданная пользователем.
        /// </summary>
        public Ur03DeviceConfig UsrConfig;

		/// <summary>
		/// Текущая конфигурация устройства.
		/// </summary>
		public Ur03DeviceConfig DevConfig;

		/// <summary>
		/// Текст предупреждения авторизации устройства.
		/// </summary>
		public string AuthWarningText;

		/// <summary>
		/// Надо ли сбрасывать конфиг устройства на сервере.
		/// </summary>
		public bool Reinit;

		/// <summary>
		/// В сети ли устройство.
		/// </summary>
		public bool Online;

		/// <summary>
		/// Версия прошивки устройства
		/// </summary>
		public string FwVersion;

		/// <summary>
		/// Время последней выхода устройства в сеть
		/// </summary>
		public DateTime LastOnlineTimeUTC;

        /// <summary>
        /// Истина, если есть предупреждение авторизации устройства.
        /// </summary>
        public bool AuthWarning
        {
            get
            {
                // A warning exists whenever the text is non-empty.
                return !string.IsNullOrEmpty(AuthWarningText);
            }
        }

        // Последние координаты устройства, начиная с текущей
        private GpsDataFrameList _lastPositionList;

        /// <summary>
        /// Последние координаты устройства в "реальном времени", начиная с текущей.
        /// </summary>
        public GpsDataFrameList LastPositionList
        {
            get
            {
                // Newest first; the list trims itself to the configured length.
                return _lastPositionList;
            }
        }


        public static bool operator == (Ur03Device lhv, Ur03Device rhv)
        {
            // object.Equals avoids calling this operator recursively. Two nulls are equal.
            if (object.Equals(lhv, null) || object.Equals(rhv, null)) return object.Equals(lhv, rhv);
            // Devices are equal when their IMEI values match, using IMEI's operator. Two devices
            // with null Imei are also equal.
            return lhv.Imei == rhv.Imei;
        }

        public static bool operator !=(Ur03Device lhv, Ur03Device rhv)
        {
            return !(lhv == rhv);
        }

        public override bool Equals(object obj)
        {
            // Here obj == this is a reference comparison, because obj is typed as object.
            return obj == this || (null != obj && obj is Ur03Device && this == (Ur03Device)obj);
        }

        public override int GetHashCode()
        {
            return object.Equals(Imei, null) ? 0 : Imei.GetHashCode();
        }
    }
}
