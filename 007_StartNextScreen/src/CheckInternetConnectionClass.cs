/*
 * Tells whether the network is reachable by opening a read stream to a fixed licensing address.
 * Any answer counts as connected and a WebException as not.
 */
using System.Net;

namespace CheckInternetConnection
{
    public class CheckInternetConnectionClass
    {
        /// <summary>
        /// True when the program's licensing server answers.
        /// </summary>
        public bool CheckForInternetConnection()
        {
            try
            {
                // Only opening the stream matters; it is closed unread.
                using (var client = new WebClient())
                using (client.OpenRead("http://licensing.example/"))
                {
                    return true;
                }
            }
            catch (WebException)
            {
                return false;
            }
        }
    }
}
