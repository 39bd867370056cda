/*
 * Holds a checked flag and its caption text as two plain settable properties, with no validation
 * or change notification.
 */
using System.Windows.Forms;

namespace Simple.Forms
{
    public class AlertChecker
    {
        public AlertChecker()
        {
        }

        bool _isChecked;

        public bool IsChecked
        {
            get { return _isChecked; }
            set { _isChecked = value; }
        }

        string _checkText;

        public string CheckText
        {
            get { return _checkText; }
            set { _checkText = value; }
        }

    }
}
