// Stand-in for the maker's CommonWPFControls library (not served): reads a language file and
// translates the named elements of a WPF control.
//
// The file's format:
// <languages>
//   <language name="English">
//     <string key="strError">Error</string>
//     <control name="m_ctrlOkButton" text="OK" toolTip="Takes the values" />
//   </language>
// </languages>
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using IXRIRIO.BaseResourceManager;

namespace IXRIRIO.CommonWPFControls
{
    /// <summary>
    /// Language resources for WPF controls, read from an XML file. The first language of the file
    /// is the current one at the start.
    /// </summary>
    public class CWPFLanguageResourceManager : CBaseLanguageResourceManager
    {
        private const string TOOLTIP_SUFFIX = ".ToolTip";

        /// <summary>
        /// Reads the file; a relative name is looked up beside the program. A missing file leaves
        /// every text as its key and every control as it is.
        /// </summary>
        public CWPFLanguageResourceManager(string a_strXmlFile)
        {
            string strPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, a_strXmlFile);
            if (!File.Exists(strPath))
            {
                return;
            }
            foreach (XElement language in XDocument.Load(strPath).Root.Elements("language"))
            {
                var texts = new Dictionary<string, string>();
                foreach (XElement text in language.Elements("string"))
                {
                    texts[(string)text.Attribute("key")] = text.Value;
                }
                foreach (XElement control in language.Elements("control"))
                {
                    string strName = (string)control.Attribute("name");
                    if (control.Attribute("text") != null)
                    {
                        texts[strName] = (string)control.Attribute("text");
                    }
                    if (control.Attribute("toolTip") != null)
                    {
                        texts[strName + TOOLTIP_SUFFIX] = (string)control.Attribute("toolTip");
                    }
                }
                string strLanguage = (string)language.Attribute("name");
                m_languages[strLanguage] = texts;
                if (currentLanguage == null)
                {
                    currentLanguage = strLanguage;
                }
            }
        }

        /// <summary>
        /// Makes the named language current; a language that the file lacks is refused.
        /// </summary>
        public void setLanguage(string a_strLanguage)
        {
            if (!m_languages.ContainsKey(a_strLanguage))
            {
                throw new ArgumentException("Unknown language: " + a_strLanguage);
            }
            currentLanguage = a_strLanguage;
        }

        /// <summary>
        /// Sets the text and the tool tip of each named element of the control that the current
        /// language lists: a header, a window's title, a content or a text block's text.
        /// </summary>
        public void translateControl(FrameworkElement a_control)
        {
            Dictionary<string, string> texts;
            if (currentLanguage == null || !m_languages.TryGetValue(currentLanguage, out texts))
            {
                return;
            }
            foreach (KeyValuePair<string, string> text in texts)
            {
                bool bToolTip = text.Key.EndsWith(TOOLTIP_SUFFIX);
                string strName = bToolTip ? text.Key.Substring(0, text.Key.Length - TOOLTIP_SUFFIX.Length) : text.Key;
                var element = (a_control.Name == strName ? a_control : a_control.FindName(strName)) as FrameworkElement;
                if (element == null)
                {
                    continue;
                }
                if (bToolTip)
                {
                    element.ToolTip = text.Value;
                }
                else if (element is HeaderedContentControl)
                {
                    ((HeaderedContentControl)element).Header = text.Value;
                }
                else if (element is HeaderedItemsControl)
                {
                    ((HeaderedItemsControl)element).Header = text.Value;
                }
                else if (element is Window)
                {
                    ((Window)element).Title = text.Value;
                }
                else if (element is ContentControl)
                {
                    ((ContentControl)element).Content = text.Value;
                }
                else if (element is TextBlock)
                {
                    ((TextBlock)element).Text = text.Value;
                }
            }
        }
    }
}
