using System.Threading;
using LoginTORBETRO;
using LoginTORBETRO.Lib;
using Xunit;

namespace Tests
{
    public class LoginTests
    {
        [Fact]
        public void ShownFetchesAndDecryptsTheServerList()
        {
            StandIn.Start();
            using (Login login = new Login())
            {
                LoginTORBETRO.Program.WinLogin = login;
                login.Show();
                Assert.True(Dialogs.WaitFor(() => login.mostSpeedIndex >= 0));
                Assert.Equal(new[] { StandIn.Host }, login.server);
            }
        }
    }
}
