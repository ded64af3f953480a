#region Using directives
using System;
using System.Data.Common;
#endregion

namespace PELMENIA
{
   /// <summary>
   /// Represents an exception for a common database. 
   /// </summary>
   /// <remarks>
   /// Class CommonDbException is the base class for all exceptions
   /// when work with database. For impliment this class use the package descriptions: System.Data.Common.
   /// </remarks>
   public class CommonDbException : DbException
   {
      /// <summary>
      /// Initializes a new instance of the CommonDbException class.
      /// </summary>
      public CommonDbException()
         : base()
      {
      }

      /// <summary>
      /// Initializes a new instance of the CommonDbException class with the given message.
      /// </summary>
      /// <param name="message">A message describing the exception.</param>
      public CommonDbException(string message)
         : base(message)
      {
      }

      /// <summary>
      /// Initializes a new instance of the CommonDbException class with the specified 
      /// error message and a reference to the inner exception that is the cause of 
      /// this exception.
      /// </summary>
      /// <param name="message">A message describing the exception.</param>
      /// <param name="innerException">A reference to the inner exception that is the cause of this exception.</param>
      public CommonDbException(string message, Exception innerException)
         : base(message, innerException)
      {
      }
   }
}
