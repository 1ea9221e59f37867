/*
 * Default implementation of the HTTP helper used by the EULA sender: it reports whether any
 * network is available and performs one blocking request with a string body, returning the
 * response text.
 */
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Text;
using EvleviaCommon;

namespace EvleviaServiceCore.IumEvents
{
    public class HttpSendAndRecieve : IHttpSendAndRecieve
    {
        public bool GetIsNetworkAvailable()
        {
            return NetworkInterface.GetIsNetworkAvailable();
        }

        /// <summary>
        /// Encodes data as ASCII, so any non-ASCII character becomes '?'. ContentLength must be set
        /// before GetRequestStream is opened. Error statuses and transport failures surface as
        /// exceptions from GetResponse, and a missing response stream throws EvleviaException, so
        /// callers must catch both.
        /// </summary>
        public string SendAndRecieve(HttpWebRequest request, string data)
        {
            var dataBytes = Encoding.ASCII.GetBytes(data);
            request.ContentLength = dataBytes.Length;
            using (var requestStream = request.GetRequestStream())
            {
                requestStream.Write(dataBytes, 0, dataBytes.Length);
            }
            using (var response = (HttpWebResponse)request.GetResponse())
            {
                var responseStream = response.GetResponseStream();
                if (responseStream == null)
                    throw new EvleviaException("Bad response from server");
                using (var reader = new StreamReader(responseStream))
                {
                    return reader.ReadToEnd();
                }
            }
        }
    }
}
