/*
 * Holds a four-part version number and orders versions field by field: major first, then minor,
 * build and revision. Instances come from a dotted string, from a System.Version or from the
 * running assembly. The equality operator, Equals and GetHashCode all compare the same four
 * fields, so they agree with one another.
 */
using System;
using System.Reflection;

namespace PELMENIA
{
    public class SimpleVersion
    {
        private int _majorVersion;
        private int _minorVersion;
        private int _buildNumber;
        private int _revision;

        public SimpleVersion(string version)
        {
            if (version == null)
                throw new ArgumentNullException("version");
            // The split stops at four pieces, so "1.2.3.4.5" leaves "4.5" in the last piece and
            // int.Parse throws a FormatException; "1.2.3" yields three pieces and the
            // ArgumentException below.
            string[] parts = version.Split(new char[] { '.' }, 4);
            if (parts.Length < 4)
                throw new ArgumentException();
            _majorVersion = int.Parse(parts[0]);
            _minorVersion = int.Parse(parts[1]);
            _buildNumber = int.Parse(parts[2]);
            _revision = int.Parse(parts[3]);
        }

        public SimpleVersion(Version version)
        {
            if (version == null)
                throw new ArgumentNullException("version");
            // System.Version reports -1 for an unspecified build or revision, so a Version built
            // from "1.2" becomes 1.2.-1.-1 here, which sorts below 1.2.0.0.
            _majorVersion = version.Major;
            _minorVersion = version.Minor;
            _buildNumber = version.Build;
            _revision = version.Revision;
        }

        public static SimpleVersion GetCurrentAssemblyVersion()
        {
            return new SimpleVersion(Assembly.GetExecutingAssembly().GetName().Version);
        }

        public static bool operator >(SimpleVersion lhs, SimpleVersion rhs)
        {
            if (lhs._majorVersion != rhs._majorVersion)
                return lhs._majorVersion > rhs._majorVersion;
            if (lhs._minorVersion != rhs._minorVersion)
                return lhs._minorVersion > rhs._minorVersion;
            if (lhs._buildNumber != rhs._buildNumber)
                return lhs._buildNumber > rhs._buildNumber;
            return lhs._revision > rhs._revision;
        }

        public static bool operator <(SimpleVersion lhs, SimpleVersion rhs)
        {
            if (lhs._majorVersion != rhs._majorVersion)
                return lhs._majorVersion < rhs._majorVersion;
            if (lhs._minorVersion != rhs._minorVersion)
                return lhs._minorVersion < rhs._minorVersion;
            if (lhs._buildNumber != rhs._buildNumber)
                return lhs._buildNumber < rhs._buildNumber;
            return lhs._revision < rhs._revision;
        }

        public static bool operator >=(SimpleVersion lhs, SimpleVersion rhs)
        {
            // Equality is tested through the == operator below, which compares all four fields.
            return lhs > rhs || lhs == rhs;
        }

        public static bool operator <=(SimpleVersion lhs, SimpleVersion rhs)
        {
            return lhs < rhs || lhs == rhs;
        }

        public static bool operator ==(SimpleVersion lhs, SimpleVersion rhs)
        {
            // The same reference, including two nulls, counts as equal before any field is read.
            if (ReferenceEquals(lhs, rhs))
                return true;
            if (ReferenceEquals(lhs, null) || ReferenceEquals(rhs, null))
                return false;
            return lhs._majorVersion == rhs._majorVersion
                && lhs._minorVersion == rhs._minorVersion
                && lhs._buildNumber == rhs._buildNumber
                && lhs._revision == rhs._revision;
        }

        public static bool operator !=(SimpleVersion lhs, SimpleVersion rhs)
        {
            return !(lhs == rhs);
        }

        public override bool Equals(object other)
        {
            return other is SimpleVersion && this == (SimpleVersion)other;
        }

        public override int GetHashCode()
        {
            // Equal versions give equal hash codes.
            unchecked
            {
                return ((_majorVersion * 397 ^ _minorVersion) * 397 ^ _buildNumber) * 397 ^ _revision;
            }
        }

        public override string ToString()
        {
            return String.Format("{0}.{1}.{2}.{3}", _majorVersion, _minorVersion, _buildNumber, _revision);
        }

        public string ToString(string fmtStr0123)
        {
            return String.Format(fmtStr0123, _majorVersion, _minorVersion, _buildNumber, _revision);
        }
    }
}
