/*
 * Holds what is known about one device: its IMEI, names, user and device configurations, online
 * state, firmware version and a recent-position track. Two devices are equal when their IMEI
 * objects compare equal, and ==, Equals and GetHashCode all follow that rule so equality and
 * hashing agree.
 */
using System;
using drarorio;

namespace PELMENIA
{
    /// <summary>
    /// Класс устройства Ur03Device описывает одно устройство ur0301, подключенное к ur0301сервис.
    /// </summary>
    public class Ur03Device
    {
        public IMEI Imei;

        public string Name;
        public string Desc;

        public Ur03DeviceConfig UsrConfig;
        public Ur03DeviceConfig DevConfig;

        public string AuthWarningText;
        /// <summary>
        /// True whenever AuthWarningText is non-empty, so clearing the text clears the warning.
        /// </summary>
        public Boolean AuthWarning
        {
            get
            {
                return (!String.IsNullOrEmpty(this.AuthWarningText));
            }
        }
        public bool Reinit;

        public Boolean Online;

        public String FwVersion;

        public DateTime LastOnlineTimeUTC;

        /// <summary>
        /// Only the constructors assign this list, so the property always hands out the same
        /// instance.
        /// </summary>
        GpsDataFrameList _lastPositionList;

        public override String ToString()
        {
            return string.Format("{0}, {1}", Imei, Name);
        }

        public String ToString(Boolean extended)
        {
            if (extended)
            {
                // LastOnlineTimeUTC is shown in local time as day.month.year hours:minutes; the
                // translated mask receives IMEI, name, firmware and that time as arguments 0 to 3.
                return string.Format(Language.Translate("MaskImeiSoftwareVersionAndLastActive"), this.Imei, this.Name, this.FwVersion, this.LastOnlineTimeUTC.ToLocalTime().ToString("dd.MM.yyyy HH:mm"));
            }
            return ToString();
        }

        public Ur03Device()
        {
            Imei = null;
            Name = String.Empty;
            Desc = String.Empty;

            UsrConfig = null;
            DevConfig = null;

            AuthWarningText = String.Empty;
            Reinit = false;
            Online = false;

            FwVersion = null;
            LastOnlineTimeUTC = new DateTime(0);
            _lastPositionList = new GpsDataFrameList(); 
        }

        /// <summary>
        /// Unlike the parameterless constructor, this leaves Desc null rather than empty.
        /// </summary>
        public Ur03Device(IMEI _imei)
        {
            Imei = _imei;
            Name = String.Empty;

            UsrConfig = null;
            DevConfig = null;

            AuthWarningText = String.Empty;
            Reinit = false;
            Online = false;

            _lastPositionList = new GpsDataFrameList();
        }

        public GpsDataFrameList LastPositionList
        {
            get { return _lastPositionList; }
        }

        public static Boolean operator ==(Ur03Device lhv, Ur03Device rhv)
        {
            // Если один из объектов null, то они равны только тогда, когда
            // равен null второй объект
            if (Object.Equals(lhv, null) || Object.Equals(rhv, null))
            {
                return Object.Equals(lhv, rhv);
            }

            // Uses IMEI's ==, which compares the stored digit strings; two devices whose Imei are
            // both null are also equal.
            return lhv.Imei == rhv.Imei;
        }

        public static Boolean operator !=(Ur03Device lhv, Ur03Device rhv)
        {
            return !(lhv == rhv);
        }

        public override bool Equals(object obj)
        {
            return (obj == this) ||
                   (obj != null && obj is Ur03Device && this == (Ur03Device)obj);
        }

        public override int GetHashCode()
        {
            // A null Imei hashes to 0; otherwise the IMEI's hash, so devices that compare equal
            // hash alike.
            return Object.Equals(Imei, null) ? 0 : Imei.GetHashCode();
        }
    }
}
