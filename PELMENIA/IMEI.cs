using System;

namespace PELMENIA
{
	/// <summary>
	/// Класс, описывающий IMEI - Международный идентификатор мобильного телефона.
	/// </summary>
	[Serializable]
	public class IMEI : IEquatable<IMEI>
	{
		/// <summary>
		/// Used by the parameterless constructor and tested by IsEmpty.
		/// </summary>
		public const string DefaultIMEI = "000000000000000";

		public const int CharCount = 15;
		
		private string _imei;

		/// <summary>
		/// Конструктор, устанавливающий текущий IMEI.
		/// </summary>
		/// <param name="imeiValue">Значение IMEI</param>
		public IMEI(string imeiValue)
		{
			Value = imeiValue;
		}

		/// <summary>
		/// Based constructor.
		/// </summary>
		public IMEI()
		{
			Value = DefaultIMEI;
		}

		/// <summary>
		/// Доступ к значению IMEI.
		/// </summary>
		/// <value>Значение IMEI</value>
		/// <exception cref="ArgumentException">Выбрасывается, если установленное значение IMEI имеет неверный формат.</exception>
		/// <exception cref="ArgumentNullException">Выбрасывается, если установленное значение IMEI равно null.</exception>
		public string Value
		{
			get
			{
				return _imei;
			}
			set
			{
				if (value == null) throw new ArgumentNullException();
				// Surrounding whitespace is trimmed before validation, and the trimmed text is
				// what gets stored.
				string s = value.Trim();
				// Exactly 15 characters, all digits.
				if (s.Length != CharCount || !IsNumeric(s)) throw new ArgumentException();
				_imei = s;
			}
		}
		
		/// <summary>
		/// Проверка IMEI на "пустоту".
		/// </summary>
		/// <returns>Истина, если IMEI является "пустым".</returns>
		public bool IsEmpty()
		{
			return _imei == DefaultIMEI;
		}

		/// <summary>
		/// Получить строковое представление IMEI.
		/// </summary>
		/// <returns>Строковое представление IMEI.</returns>
		public override string ToString()
		{
			return Value;
		}

		/// <summary>
		/// Перегруженный бинарный оператор равенства.
		/// </summary>
		/// <param name="lhs">Левый операнд</param>
		/// <param name="rhs">Правый операнд</param>
		/// <returns>True, если значения операндов тождественны.</returns>
		public static bool operator ==(IMEI lhs, IMEI rhs)
		{
			// The casts to object avoid calling this operator recursively. Two nulls are equal,
			// and null is never equal to an instance.
			if ((object)lhs == null || (object)rhs == null) return ((object)lhs == (object)rhs);
			return lhs._imei == rhs._imei;
		}

		/// <summary>
		/// Перегруженный бинарный оператор неравенства.
		/// </summary>
		/// <param name="lhs">Левый операнд</param>
		/// <param name="rhs">Правый операнд</param>
		/// <returns>True, если значения операндов не являются тождественными.</returns>
		public static bool operator !=(IMEI lhs, IMEI rhs)
		{
			return !(lhs == rhs);
		}

		/// <summary>
		/// Сравнение с другим объектом.
		/// </summary>
		/// <param name="obj">Сравниваемый объект</param>
		/// <returns>True, если сравниваемый объект имеет тип IMEI и то же значение, иначе - False.</returns>
		public override bool Equals(object obj)
		{
			return obj != null && obj is IMEI && ((IMEI)obj)._imei == this._imei;
		}

		/// <summary>
		/// Хэш-код для значения IMEI.
		/// </summary>
		/// <returns>Хэш-код (строка)</returns>
		public override int GetHashCode()
		{
			// Never null here, because both constructors assign through Value.
			return _imei.GetHashCode();
		}

		/// <summary>
		/// Сравнение с другим объектом IMEI.
		/// </summary>
		/// <param name="other">Сравниваемый объект</param>
		/// <returns>True, если сравниваемый объект имеет то же значение, иначе - False.</returns>
		bool IEquatable<IMEI>.Equals(IMEI other)
		{
			// Explicit implementation, so it is reached only through IEquatable<IMEI>, for example
			// by the default equality comparer used in List.Contains.
			return other != null && other._imei == _imei;
		}

		/// <summary>
		/// Проверка входной строки.
		/// </summary>
		/// <param name="s">Входная строка.</param>
		/// <returns>True, если входная строка имеет корректный формат.</returns>
		private static bool IsNumeric(string s)
		{
			foreach (char c in s)
			{
				// char.IsDigit also accepts decimal digits from other scripts, not only '0' to
				// '9'.
				if (!char.IsDigit(c)) return false;
			}

			return true;
		}
	}
}
