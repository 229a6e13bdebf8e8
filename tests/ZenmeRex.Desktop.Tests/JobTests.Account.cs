using Catel.IoC;
using Xunit;
using ZenmeRex.Desktop.ViewModels;
using ZenmeRex.Language;
using ZenmeRex.Services.Membership;

namespace ZenmeRex.Desktop.Tests
{
    public partial class JobTests
    {
        private static SignInViewModel SignIn(string email, string password, ref bool signedIn)
        {
            var done = false;
            var screen = new SignInViewModel { Email = email, Password = password };
            screen.RaiseSignInEvent += (sender, e) => done = true;
            screen.SignIn.Execute(null);
            Ui.Until(() => done || screen.HasError);
            signedIn = done;
            return screen;
        }

        [Fact]
        public void The_user_signs_in_with_the_password_and_out_again()
        {
            var email = _desktop.SignIn().Email;
            var membership = ServiceLocator.Default.ResolveType<IMembershipService>();
            membership.Logout();
            var signedIn = false;

            Assert.Equal(LanguageLookup.GetString("ERROR_LOGIN_NOT_SUCCESSFUL"), SignIn(email, "Wrong1!", ref signedIn).ErrorMessage);
            Assert.False(signedIn || membership.IsUserLoggedIn().Result);

            SignIn(email, "Secret1!", ref signedIn);
            Assert.True(signedIn && membership.IsUserLoggedIn().Result);
            membership.Logout();
            Assert.False(membership.IsUserLoggedIn().Result);
        }

        [Fact]
        public void Without_the_cloud_only_the_last_signed_in_user_gets_in()
        {
            var email = _desktop.SignIn().Email;
            var signedIn = false;
            _desktop.Offline(() =>
            {
                Assert.True(SignIn("", "", ref signedIn).HasErrors);
                Assert.True(SignIn(email, "Wrong1!", ref signedIn).HasError);
                SignIn(email, "Secret1!", ref signedIn);
                Assert.True(signedIn);
            });
        }
    }
}
