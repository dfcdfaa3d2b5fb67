// Stand-in for the maker's CommonWPFControls library (not available): reads a language file and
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
        /// <summary>
        /// The control entries of the file by language name.
        /// </summary>
        private readonly Dictionary<string, List<XElement>> m_controls = new Dictionary<string, List<XElement>>();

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
                string strLanguage = (string)language.Attribute("name");
                m_languages[strLanguage] = texts;
                m_controls[strLanguage] = new List<XElement>(language.Elements("control"));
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
            List<XElement> controls;
            if (currentLanguage == null || !m_controls.TryGetValue(currentLanguage, out controls))
            {
                return;
            }
            foreach (XElement control in controls)
            {
                string strName = (string)control.Attribute("name");
                var element = (a_control.Name == strName ? a_control : a_control.FindName(strName)) as FrameworkElement;
                if (element == null)
                {
                    continue;
                }
                string strToolTip = (string)control.Attribute("toolTip");
                if (strToolTip != null)
                {
                    element.ToolTip = strToolTip;
                }
                string strText = (string)control.Attribute("text");
                if (strText == null)
                {
                    continue;
                }
                if (element is HeaderedContentControl)
                {
                    ((HeaderedContentControl)element).Header = strText;
                }
                else if (element is HeaderedItemsControl)
                {
                    ((HeaderedItemsControl)element).Header = strText;
                }
                else if (element is Window)
                {
                    ((Window)element).Title = strText;
                }
                else if (element is ContentControl)
                {
                    ((ContentControl)element).Content = strText;
                }
                else if (element is TextBlock)
                {
                    ((TextBlock)element).Text = strText;
                }
            }
        }
    }
}
