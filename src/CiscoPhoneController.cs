/*
 * Sends one XML command to a Cisco IP phone over HTTP and returns the phone's reply text.
 */
using System.Text;
using System.Web;
using System.IO;
using System.Net;

namespace UserInfo
{
    class CiscoPhoneController
    {
        /// <summary>
        /// Posts the command as a single form field, XML=&lt;url-encoded command&gt;, to
        /// /CGI/Execute on the given address with the shared credential, then reads the whole
        /// response body. A timeout after 30 seconds or an error status surfaces as an exception to
        /// the caller.
        /// </summary>
        public static string SendCommand(string Address, string Command)
        {
            string result = string.Empty;
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create("http://" + Address + "/CGI/Execute");
            request.Timeout = 30000;
            request.Method = "POST";
            request.Accept = "*/*";
            request.ContentType = "application/x-www-form-urlencoded";
            request.Credentials = App_Class.networkCredential;
            request.PreAuthenticate = true;

            // UrlEncode keeps characters such as & and = inside the XML from splitting the form
            // body into extra fields.
            byte[] requestBytes = Encoding.UTF8.GetBytes(string.Format("XML={0}", HttpUtility.UrlEncode(Command)));

            using (System.IO.Stream stream = request.GetRequestStream())
            {
                stream.Write(requestBytes, 0, requestBytes.Length);
                stream.Close();
            }

            using (WebResponse response = request.GetResponse())
            {
                using (System.IO.Stream stream = response.GetResponseStream())
                {
                    using (StreamReader streamRead = new StreamReader(stream))
                    {
                        if (streamRead != null)
                        {
                            result = streamRead.ReadToEnd();
                            streamRead.Close();
                        }
                        stream.Close();
                    }
                }
                response.Close();
            }

            return result;
        }
    }
}
