/*
 * Looks up UI strings by key in the PELMENIA.Properties.Language resources for the current
 * thread's UI culture. When no string is found, it returns a placeholder naming the key, so
 * callers never get null.
 */
namespace PELMENIA
{
    using System.Globalization;
    using System.Reflection;
    using System.Resources;
    using System.Threading;

    static class Language
    {
        #region private

        static readonly ResourceManager Resource = new ResourceManager("PELMENIA.Properties.Language", Assembly.GetExecutingAssembly());
        
        #endregion

        #region public

        public static CultureInfo CurrentCulture
        {
            get { return Thread.CurrentThread.CurrentUICulture; }
        }

        public static string Translate(string text)
        {
            string value = Resource.GetString(text);

            if (value == null)
                return string.Format("No translation. Field '{0}'", text);
            else
                return Resource.GetString(text);
        }

        #endregion
    }
}
