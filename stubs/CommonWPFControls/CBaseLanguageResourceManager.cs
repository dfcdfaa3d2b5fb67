// Stand-in for the maker's CommonWPFControls library (not available): the base of the language
// resource managers, holding the texts of each language and the current language.
using System.Collections.Generic;

namespace IXRIRIO.BaseResourceManager
{
    /// <summary>
    /// Holds the texts of each language by key and answers them for the current language.
    /// </summary>
    public class CBaseLanguageResourceManager
    {
        /// <summary>
        /// The texts by language name, then by key.
        /// </summary>
        protected readonly Dictionary<string, Dictionary<string, string>> m_languages = new Dictionary<string, Dictionary<string, string>>();

        /// <summary>
        /// The name of the current language.
        /// </summary>
        public string currentLanguage { get; protected set; }

        /// <summary>
        /// The text of the key in the current language; the key itself when the language lacks it.
        /// </summary>
        public string getString(string a_strKey)
        {
            Dictionary<string, string> texts;
            string strText;
            if (currentLanguage != null && m_languages.TryGetValue(currentLanguage, out texts) && texts.TryGetValue(a_strKey, out strText))
            {
                return strText;
            }
            return a_strKey;
        }
    }
}
