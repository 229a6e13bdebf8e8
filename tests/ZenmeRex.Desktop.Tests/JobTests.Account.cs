/*
 * Drives the account screens the way a user would: the helpers build a sign-in or register view
 * model, subscribe to its completion event, run its command and pump the UI with Ui.Until until
 * the event fires or the screen shows an error. They return the screen and report through a ref
 * flag whether it completed. The tests chain these steps with the membership service resolved from
 * ServiceLocator: registering, signing in, editing the profile, logging out and signing in again.
 * Most start from _desktop.SignIn() and log out, so the account exists but the screen under test
 * starts signed out.
 */
using System.Linq;
using Catel.IoC;
using Xunit;
using ZenmeRex.Desktop.ViewModels;
using ZenmeRex.Language;
using ZenmeRex.ModelEntities;
using ZenmeRex.Utils;
using ZenmeRex.Services.Membership;
using ZenmeRex.Services.WebApiClients;

namespace ZenmeRex.Desktop.Tests
{
    public partial class JobTests
    {
        /// <summary>
        /// Only RaiseSignInEvent sets the flag. HasError (a shown message) or HasErrors (field
        /// validation, as with empty fields) also ends the wait, and then signedIn comes back
        /// false. The ref value is overwritten on every call, so a caller that reuses one variable
        /// sees only the last attempt.
        /// </summary>
        private static SignInViewModel SignIn(string email, string password, ref bool signedIn)
        {
            var done = false;
            var screen = new SignInViewModel { Email = email, Password = password };
            // Subscribed before Execute so that a completion raised while the command runs is
            // still seen.
            screen.RaiseSignInEvent += (sender, e) => done = true;
            screen.SignIn.Execute(null);
            Ui.Until(() => done || screen.HasError || screen.HasErrors);
            signedIn = done;
            return screen;
        }

        /// <summary>
        /// Registers with fixed names and the password "Secret1!", which the sign-in tests then
        /// reuse for the new address.
        /// </summary>
        private static RegisterViewModel Register(string email, ref bool registered)
        {
            bool done = false, loaded = false;
            var screen = new RegisterViewModel { FirstName = "Ada", LastName = "Lovelace", Email = email, Password = "Secret1!" };
            screen.PropertyChanged += (sender, e) => loaded |= e.PropertyName == nameof(screen.Countries);
            // First throws if the list has no "DE" entry, which ends the test before anything is
            // sent.
            var country = screen.Countries.First(c => c.Code == "DE");
            // The cloud's list (empty in the stand-in) replaces the one shown and resets the choice: chosen after it.
            Ui.Until(() => loaded);
            // Set only after Countries has changed, because the reload resets the selection.
            screen.SelectedCountry = country;
            screen.RaiseCreateAccountCompleted += (sender, e) => done = true;
            screen.CreateAccount.Execute(null);
            // A refused registration, such as a duplicate email, ends the wait through HasError
            // and leaves done false.
            Ui.Until(() => done || screen.HasError);
            registered = done;
            return screen;
        }

        [Fact]
        public void A_new_account_is_registered_once_and_signs_in_again_after_a_profile_edit()
        {
            // A fresh GUID in "N" form (32 hex digits, no hyphens) makes the address new on every
            // run, so the first registration can succeed.
            var email = System.Guid.NewGuid().ToString("N") + "@example.com";
            var registered = false;
            Register(email, ref registered);
            Assert.True(registered);
            // The same address a second time must fail with the localized duplicate message and
            // reset registered to false.
            Assert.Equal(LanguageLookup.GetString("A_USER_WITH_THIS_EMAIL_ALREADY_EXISTS"), Register(email, ref registered).ErrorMessage);
            Assert.False(registered);

            var signedIn = false;
            SignIn(email, "Secret1!", ref signedIn);
            Assert.True(signedIn);
            // OnSaveExecute returns a task of bool, and .Result blocks until the save finishes.
            Assert.True(new EditProfileViewModel { LastName = "Byron" }.OnSaveExecute().Result);
            // Logging out closes the session, so the next sign-in has to go through the screen
            // with the password again.
            ServiceLocator.Default.ResolveType<IMembershipService>().Logout();
            SignIn(email, "Secret1!", ref signedIn);
            Assert.True(signedIn);
        }

        [Fact]
        public void A_new_email_is_taken_only_when_its_confirmation_matches()
        {
            // The two addresses differ only in their ending, so the command must not close the
            // screen.
            var change = new ConfirmEmailViewModel { NewEmail = "ada@example.com", ConfirmNewEmail = "ada@example.org", CurrentPassword = "Secret1!" };
            change.ChangeEmail.Execute(null);
            Assert.False(change.IsClosed);

            // Once the confirmation matches, the same command with the same password closes it.
            change.ConfirmNewEmail = "ada@example.com";
            change.ChangeEmail.Execute(null);
            Assert.True(change.IsClosed);
        }

        [Fact]
        public void The_user_signs_in_with_the_password_and_out_again()
        {
            var email = _desktop.SignIn().Email;
            var membership = ServiceLocator.Default.ResolveType<IMembershipService>();
            membership.Logout();
            var signedIn = false;

            // A wrong password must give the localized failure message and no sign-in event.
            Assert.Equal(LanguageLookup.GetString("ERROR_LOGIN_NOT_SUCCESSFUL"), SignIn(email, "Wrong1!", ref signedIn).ErrorMessage);
            // Both the screen's flag and the membership service must agree that nobody is signed
            // in.
            Assert.False(signedIn || membership.IsUserLoggedIn().Result);

            SignIn(email, "Secret1!", ref signedIn);
            Assert.True(signedIn && membership.IsUserLoggedIn().Result);
            // Logging out must also clear the service's signed-in state.
            membership.Logout();
            Assert.False(membership.IsUserLoggedIn().Result);
        }

        [Fact]
        public void Without_the_cloud_a_user_signed_in_before_gets_in_with_the_same_password_only()
        {
            var email = _desktop.SignIn().Email;
            var signedIn = false;
            _desktop.Offline(() =>
            {
                // Empty fields fail validation (HasErrors) before any credentials are checked.
                Assert.True(SignIn("", "", ref signedIn).HasErrors);
                // A wrong password against the stored account gives a shown error (HasError)
                // rather than a validation error.
                Assert.True(SignIn(email, "Wrong1!", ref signedIn).HasError);
                SignIn(email, "Secret1!", ref signedIn);
                Assert.True(signedIn);
            });
        }

        /// <summary>
        /// Google's and Apple's own sign-in pages and token services are not reachable here: the Google window is
        /// closed unfinished, and an Apple token goes to the cloud as the sign-in screen sends it after the exchange.
        /// </summary>
        [Fact]
        public void Google_or_Apple_sign_in_the_cloud_does_not_accept_leaves_the_user_signed_out()
        {
            var email = _desktop.SignIn().Email;
            var membership = ServiceLocator.Default.ResolveType<IMembershipService>();
            membership.Logout();
            object shown = null;
            // The assignment stores the dialog's view model, and comparing it with null gives
            // false for any dialog shown, so every dialog is answered false.
            Ui.Current.OnDialog = vm => (shown = vm) == null;
            var screen = new SignInViewModel();
            screen.GoogleSignIn.Execute(null);
            // Waits for IsLoading to clear, which shows that the Google flow has ended after its
            // window was closed.
            Ui.Until(() => !screen.IsLoading);
            Assert.IsType<GoogleAuthenticationViewModel>(shown);

            var apple = membership.GetInitialFCLoginResponseApple(new AppleUserInfoDTO { id_token = "header.payload.signature", email = email }).Result;
            // The exchanged Apple response must be refused, with Unsuccessful, when the Apple
            // option is chosen.
            Assert.Equal(SignInResult.Unsuccessful, membership.GoogleAppleLoginAsync(apple, SocialProviderOptions.APPLE_SIGN_IN, null).Result);
            Assert.False(membership.IsUserLoggedIn().Result);
        }
    }
}
