/*
 * Looks up localized strings in the assembly's Language resources for the current UI culture, and
 * returns a placeholder message naming the key when no entry exists.
 */
using System.Globalization;
using System.Resources;
using System.Reflection;
using System.Threading;

namespace PELMENIA
{
    static class Language
	{
		static readonly ResourceManager Resource = new ResourceManager("PELMENIA.Properties.Language", Assembly.GetExecutingAssembly());
		
		public static CultureInfo CurrentCulture { get { return Thread.CurrentThread.CurrentUICulture;} }
		
		public static string Translate(string text)
		{
			var rez = Resource.GetString(text);
			return (rez != null) ? Resource.GetString(text) : 
				                   string.Format("No translation. Field '{0}'", text);
		}
	}
}
