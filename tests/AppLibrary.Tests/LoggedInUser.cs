using System.Collections.Generic;
using AppLibrary;
using AppLibrary.Model;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AppLibrary.Tests
{
    /// <summary>Logs a user in on the device the way LoginHelper does after a server login: the
    /// user is stored in the login database and the customer database is set up.</summary>
    public static class LoggedInUser
    {
        public static BranoVikUser User(int id, string username) => new BranoVikUser
        {
            UserId = id, ApiKey = "key" + id, Name = username, CompanyName = "Site Ltd", CompanyId = "4711",
            Username = username, Password = "secret"
        };

        static bool prepared;

        public static void Ensure()
        {
            if (prepared) return;
            LoginHelper.Current.CreateLoginDatabase();
            LoginHelper.Current.Prepare(User(1, "anna")).Wait();
            prepared = true;
        }
    }
}
