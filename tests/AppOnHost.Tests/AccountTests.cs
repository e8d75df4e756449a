using AppLibrary;
using Xunit;

namespace AppOnHost.Tests
{
    public class AccountTests
    {
        [Fact]
        public void LoggingInOpensTheProjectListAndStoresTheUser()
        {
            var output = AppOnHost.LogIn();
            Assert.IsType<ixdaNix.Activities.ProjectActivity>(AppOnHost.Session.Activity);
            Assert.Equal("anna", LoginHelper.Current.User.Username);
            Assert.Contains("Nordbyg A/S", AppOnHost.Run("show"));
        }
    }
}
