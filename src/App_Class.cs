using System.Linq;
using System.Text;
using System.Net;

namespace UserInfo
{
    class App_Class
    {
        public static NetworkCredential networkCredential = new NetworkCredential();
        public static MessageWindow notepad = new MessageWindow();
        public static string phoneip;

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
    }
}
