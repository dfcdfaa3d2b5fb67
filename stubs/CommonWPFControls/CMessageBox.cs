// Stand-in for the maker's CommonWPFControls library (not available): a message box with the
// buttons and icons that the callers name, shown through WPF's MessageBox.
using System.Windows;

namespace IXRIRIO.CommonWPFControls
{
    /// <summary>
    /// The buttons of a message box; each value is that of WPF's MessageBoxButton.
    /// </summary>
    public enum MessageBoxButtons
    {
        OK = (int)MessageBoxButton.OK
    }

    /// <summary>
    /// The icon of a message box; each value is that of WPF's MessageBoxImage.
    /// </summary>
    public enum MessageBoxIcon
    {
        Error = (int)MessageBoxImage.Error
    }

    public static class CMessageBox
    {
        /// <summary>
        /// Shows the text in a modal message box and returns the button that closed it.
        /// </summary>
        public static MessageBoxResult Show(string a_strText, string a_strCaption, MessageBoxButtons a_buttons, MessageBoxIcon a_icon)
        {
            return MessageBox.Show(a_strText, a_strCaption, (MessageBoxButton)a_buttons, (MessageBoxImage)a_icon);
        }
    }
}
