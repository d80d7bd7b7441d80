using Xunit;

namespace Norvezo.Tests
{
    [Collection("app")]
    public class StartTests
    {
        readonly AppFixture _app;

        public StartTests(AppFixture app)
        {
            _app = app;
        }

        [Fact]
        public void LaunchWithoutSessionShowsLogin()
        {
            using var launcher = _app.Launch();
            launcher.ShowsWithin("LoginView");
            Assert.Contains("Entrar", launcher.Screen);
        }
    }
}
