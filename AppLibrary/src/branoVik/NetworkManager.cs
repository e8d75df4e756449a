/*
 * Network helpers that probe connectivity and find the device's local IPv4 address.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using System;
using System.Net;
using System.Net.Sockets;

namespace branoVik
{
    public class NetworkManager
    {
        ///<summary>
        /// Returns wether the device has internet access available to it, for at least TCP api calls
        /// </summary>

        public static bool IsConnected
        {
            get
            {
                try
                {
                    // Treats the device as connected only if an HTTP read of the app's API base
                    // address succeeds; this blocks the caller, and any exception, including a
                    // timeout or DNS failure, gives false.
                    using (var client = new WebClient())
                    using (client.OpenRead(string.Format(AppLibrary.Constants.BaseUri, "api")))
                        return true;
                }
                catch
                {
                    return false;
                }
            }
        }

        public static string GetLocalIPAddress()
        {
            var host = Dns.GetHostEntry(Dns.GetHostName());
            foreach (var ip in host.AddressList)
            {
                if (ip.AddressFamily == AddressFamily.InterNetwork)
                {
                    return ip.ToString();
                }
            }
            throw new Exception("No network adapters with an IPv4 address in the system!");
        }


    }
}
