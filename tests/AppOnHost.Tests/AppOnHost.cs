using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AppOnHost.Tests
{
    /// <summary>The app started from its launcher on the host, against the stand-in server, both in this
    /// process (one app a process, as on a device). test.sh sets HOME to a fresh folder for this run.</summary>
    public static class AppOnHost
    {
        static Host.Session session;
        public static Server.ApiServer Server { get; private set; }

        public static Host.Session Session
        {
            get
            {
                if (session != null) return session;
                var listener = new TcpListener(IPAddress.Loopback, 0);
                listener.Start();
                int port = ((IPEndPoint)listener.LocalEndpoint).Port;
                listener.Stop();
                var home = Environment.GetEnvironmentVariable("HOME");
                Server = new Server.ApiServer();
                Server.Start(port, Path.Combine(home, "server"));
                Environment.SetEnvironmentVariable("FIELDAPP_BASE_URI", "http://127.0.0.1:" + port + "/{0}/");
                session = new Host.Session();
                session.Start(Environment.GetEnvironmentVariable("ANDROID_APP_DIR"), home);
                return session;
            }
        }

        /// <summary>Runs the commands one a line and returns what the host printed.</summary>
        public static string Run(params string[] commands)
        {
            var output = "";
            foreach (var c in commands) output += Session.Run(c);
            return output;
        }

        /// <summary>Lets the app run until done holds (the host doesn't wait for the app's background work), at most the seconds.</summary>
        public static void WaitFor(Func<bool> done, int seconds = 20)
        {
            for (int i = 0; i < seconds * 4 && !done(); i++) Run("wait 0.25");
            Assert.True(done(), Run("show"));
        }

        /// <summary>Opens the app again from its launcher and logs in as the seed's user, logging out first when the stored
        /// session logs in by itself.</summary>
        public static string LogIn(string user = "anna", string password = "Anna2024!")
        {
            Run("restart");
            if (Session.Activity is ixdaNix.Activities.LoginActivity == false)
                Run("click drawer_logout_btn", "dialog 0");
            return Run("type login_editcompanyId 4711", "type login_editusername " + user, "type login_editpassword " + password, "click login_btnlogin");
        }
    }
}
