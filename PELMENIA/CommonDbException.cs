/*
 * Database exception type that derives from DbException and has the three usual constructors, so
 * Program.GUIThreadException handles it in its DbException branch.
 */
namespace PELMENIA
{
    using System;
    using System.Data.Common; 

    public class CommonDbException : DbException
    {
        public CommonDbException()
        { }

        public CommonDbException(string message): base(message)
        { }

        public CommonDbException(string message, Exception innerException): base(message, innerException)
        { }
    }
}
