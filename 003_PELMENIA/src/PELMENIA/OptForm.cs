using PELMENIA.common;
using garvedex;

namespace PELMENIA
{
    public class OptForm
    {
        /// <summary>
        /// Single shared settings instance, bound to the application INI file when the type is
        /// first used.
        /// </summary>
        public static Settings Settings = new Settings(Headers.INIFile);
    }
}
