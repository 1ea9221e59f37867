/*
 * Abstracts the network-availability check and posting a body to a request, returning the reply
 * text.
 */
using System.Net;
using EvleviaCommon;

namespace EvleviaServiceCore.IumEvents
{
    public interface IHttpSendAndRecieve
    {
        bool GetIsNetworkAvailable();
        string SendAndRecieve(HttpWebRequest request, string data);
    }
}
