/*
 * Holds state shared across windows, plus two escaping helpers. The login dialog fills the
 * credential and phone address, and the phone and VNC launchers read them. The single notepad
 * window lives here too, along with an LDAP filter escaper used by both directory searches and a
 * quoter for process arguments.
 */
using System.Linq;
using System.Text;
using System.Net;
using System.Text.RegularExpressions;

namespace UserInfo
{
    class App_Class
    {
        /// <summary>
        /// Empty until the login dialog fills it, so phone requests and VNC launches made before
        /// that use blank credentials.
        /// </summary>
        public static NetworkCredential networkCredential = new NetworkCredential();
        public static MessageWindow notepad = new MessageWindow();
        public static string phoneip;

        /// <summary>
        /// Backslash, asterisk, parentheses and NUL become a backslash plus two hex digits, so user
        /// text is matched literally inside a filter; for example a*b becomes a\2ab. Null or empty
        /// input is returned unchanged.
        /// </summary>
        public static string EscapeLdap(string value)
        {
            if (string.IsNullOrEmpty(value)) { return value; }
            StringBuilder escaped = new StringBuilder();
            foreach (char c in value)
            {
                switch (c)
                {
                    case '\\':
                        escaped.Append("\\5c");
                        break;
                    case '*':
                        escaped.Append("\\2a");
                        break;
                    case '(':
                        escaped.Append("\\28");
                        break;
                    case ')':
                        escaped.Append("\\29");
                        break;
                    case '\0':
                        escaped.Append("\\00");
                        break;
                    default:
                        escaped.Append(c);
                        break;
                }
            }
            return escaped.ToString();
        }

        /// <summary>
        /// For example c:\x\ becomes "c:\x\\" and a"b becomes "a\"b"; null gives "".
        /// </summary>
        public static string QuoteArg(string value)
        {
            //quote one command line argument: backslashes before a quote or the end are doubled, quotes escaped
            return "\"" + Regex.Replace(value ?? "", @"(\\*)(""|\z)", m => m.Groups[1].Value + m.Groups[1].Value + (m.Groups[2].Value == "" ? "" : "\\\"")) + "\"";
        }
    }
}
