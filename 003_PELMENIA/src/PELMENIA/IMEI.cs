namespace PELMENIA
{
    using System;
    using System.Diagnostics.CodeAnalysis;



    /// <summary>
    /// Класс IMEI (International Mobile Equipment Identifier) - уникальный 15 значный код, присваимый каждому устройству ur0301
    /// </summary>
    [Serializable]
    public class IMEI : IEquatable<IMEI>
    {
        #region Public section

        /// <summary>
        /// IsEmpty compares against this value, so a real IMEI of fifteen zeros counts as empty.
        /// </summary>
        public const string DefaultIMEI = "000000000000000" ;


        public const int CharCount = 15;

        /// <summary>
        /// Значение IMEI - 15 значный код IMEI. Свойсвто доступно для чтения/записи
        /// В случае установки некорректного IMEI происходит ArgumentException
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1820:TestForEmptyStringsUsingStringLength")]
        public String Value
        {
            get
            {
                return this._imei;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException();
                }
                var temp = value.Trim();
                // After trimming, the value must be exactly 15 characters. Char.IsDigit also
                // accepts non-ASCII Unicode decimal digits.
                if (temp.Length != IMEI.CharCount || !IsNumeric(temp))
                {
                    throw new ArgumentException();
                }
                _imei = temp;
            }
        }

        /// <summary>
        /// Конструктор IMEI, позволяющий сразу задать IMEI 15 значным кодом
        /// </summary>
        /// <param name="imeiValue">15 значный код IMEI</param>
        public IMEI(String imeiValue)
        {
            this.Value = imeiValue;
        }
        public IMEI()
        {
            // A new IMEI built without an argument is "empty" by the IsEmpty rule.
            this.Value = DefaultIMEI;
        }
        public bool IsEmpty()
        { return this._imei == DefaultIMEI; }

        public override string ToString()
        {
            return this.Value;
        }

        // Overloading operator ==.
        public static bool operator ==(IMEI lhs, IMEI rhs) 
        {
            // Casting to object avoids calling this operator again. Two nulls are equal, and null
            // never equals a non-null IMEI.
            if (((object)lhs == null) || ((object)rhs == null))
                return((object)lhs == (object)rhs);

            return (lhs._imei ==rhs._imei);
        }

        // Overloading operator !=.
        public static bool operator !=(IMEI lhs, IMEI rhs) 
        { 
            return !(lhs==rhs); 
        } 

        #region Override equatable

        public override int GetHashCode()
        {
            // Equals, == and the hash all use only _imei, so equal IMEIs always hash alike.
            return this._imei.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            return (obj is IMEI) && ((IMEI)obj)._imei == this._imei;
        }

        /// <summary>
        /// Because this is an explicit interface implementation, a call through an IMEI variable
        /// binds to Equals(object) instead.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1062:Validate arguments of public methods")]
        bool IEquatable<IMEI>.Equals(IMEI other)
        {
            // The comparison uses the overloaded ==, which handles null without touching _imei.
            if (other == null) return false;

            return other._imei == this._imei;
        }

        #endregion Override equatable

        #endregion Public section

        #region Private section

        String _imei;

        /// <summary>
        /// Простой метод для проверки того, является ли строка numeric.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        [SuppressMessage("Microsoft.Usage", "CA2202:Do not dispose objects multiple times")]
        private static bool IsNumeric(String s)
        {
            foreach(Char ch in s)
            {
                if (!Char.IsDigit(ch)) return false;
            }
            return true;
        }

        #endregion Private section
    }
}
