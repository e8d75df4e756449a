/*
 * Extends WebClient so each request it creates gets a 1,200,000 ms timeout, which is 20 minutes.
 */
using System;
using System.Net;

namespace ixdaNix.Utils
{
    public class MyWebClient : WebClient
    {
        protected override WebRequest GetWebRequest(Uri address)
        {
            var w = base.GetWebRequest(address);
            w.Timeout = 1200000; // timeout in miliseconds (ms)
            return w;
        }
    }
}
