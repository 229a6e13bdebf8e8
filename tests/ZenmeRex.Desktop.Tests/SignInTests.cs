/*
 * Each test signs a fresh address in for the first time and checks the user that results. Browse
 * fetches a URL without following redirects and gives the Location header when there is one, else
 * the page body. The Google test drives the sign-in screen and answers its Google and country
 * dialogs from Ui.Current.OnDialog; the Apple test scrapes the form fields of the authorization
 * page and passes them through the membership services and SocialLoginUtils in turn. SignedIn then
 * reads the current user and checks it is logged in under this test's address.
 */
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Catel.IoC;
using Xunit;
using ZenmeRex.Desktop.ViewModels;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.ModelEntities.Membership.Default;
using ZenmeRex.Services.Membership;
using ZenmeRex.Services.Utils;
using ZenmeRex.Utils;

namespace ZenmeRex.Desktop.Tests
{
    /// <summary>
    /// Google and Apple sign-in from the sign-in screen against the sign-in stand-in. The browser is
    /// played here: it opens the stand-in's sign-in page for an e-mail and hands what the page sends
    /// on to the program (the Google window itself opens https Google pages only).
    /// </summary>
    [Collection("desktop")]
    public class SignInTests
    {
        private readonly DesktopFixture _desktop;
        /// <summary>
        /// xUnit builds a new instance for every test, so each test gets its own address and signs
        /// up a new user.
        /// </summary>
        private readonly string _email = Guid.NewGuid().ToString("N") + "@example.com";

        public SignInTests(DesktopFixture desktop) => _desktop = desktop;

        /// <summary>
        /// Resolved on every read, so a registration replaced elsewhere is picked up.
        /// </summary>
        private static IMembershipService Membership => ServiceLocator.Default.ResolveType<IMembershipService>();

        private static string Browse(string url)
        {
            var request = (HttpWebRequest)WebRequest.Create(url);
            // Redirects are not followed, so a redirect's Location, which carries the Google code,
            // comes back rather than the page it points to.
            request.AllowAutoRedirect = false;
            using (var response = (HttpWebResponse)request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream()))
                return response.Headers["Location"] ?? reader.ReadToEnd();
        }

        private IUser SignedIn()
        {
            var user = ServiceLocator.Default.ResolveType<IApplicationAuthenticationProvider>().CurrentUser;
            Assert.True(Membership.IsUserLoggedIn().Result);
            Assert.Equal(_email, user.Email);
            return user;
        }

        [Fact]
        public void A_first_Google_sign_in_registers_the_user_in_the_country_asked_for_and_can_be_refreshed()
        {
            Ui.Current.OnDialog = vm =>
            {
                if (vm is GoogleAuthenticationViewModel google)
                {
                    // The PKCE S256 challenge: SHA-256 of the verifier in base64url without
                    // padding; the 32-byte hash gives 44 base64 characters ending in one '=',
                    // trimmed to 43, with '+' and '/' turned into '-' and '_'.
                    var challenge = Convert.ToBase64String(SHA256.Create().ComputeHash(Encoding.ASCII.GetBytes(google.CodeVerifier))).TrimEnd('=').Replace('+', '-').Replace('/', '_');
                    // login_hint carries this test's address, which the page signs in for.
                    var location = Browse(ConfigurationManager.AppSettings["authorizationEndpoint"] + "?response_type=code&redirect_uri=" + Uri.EscapeDataString(google.RedirectURL)
                        + "&client_id=" + google.ClientID + "&state=s&code_challenge=" + challenge + "&code_challenge_method=S256&login_hint=" + _email);
                    // The code is the redirect's code parameter up to the next '&'; with no match
                    // it is an empty string.
                    google.AuthenticationCode = Regex.Match(location, "code=([^&]+)").Groups[1].Value;
                }
                if (vm is CountryListViewModel country)
                    country.SelectedCountry = new Country("DE", "Germany", "DE", "EU");
                return true;
            };
            // Signed out first, so the screen starts a fresh sign-in.
            Membership.Logout();
            var done = false;
            var screen = new SignInViewModel();
            screen.RaiseSignInEvent += (sender, e) => done = true;
            screen.GoogleSignIn.Execute(null);
            // The sign-in runs while IsLoading is set; Until polls up to about ten seconds for it
            // to clear.
            Ui.Until(() => !screen.IsLoading);
            var user = SignedIn();
            Assert.True(done);
            Assert.Equal(SocialProviderOptions.GOOGLE_SIGN_IN, user.UserType);
            Assert.Equal("DE", user.CountryId);

            // The refresh token saved for the user must refresh to the same account.
            var refreshToken = _desktop.Database.GetCurrentLoggedRefreshToken(user.UserId);
            Assert.Equal(user.UserId, SocialLoginUtils.Instance.GoogleLoginRefresh(refreshToken).Result.user.Single().userAccountId);
        }

        /// <summary>
        /// The Apple window (a Chromium browser control) does not load under Mono: what the page posts to the
        /// redirect address goes on through the services as the sign-in screen joins them.
        /// </summary>
        [Fact]
        public void A_first_Apple_sign_in_posted_to_the_redirect_address_registers_the_user_with_the_name_asked_for()
        {
            Membership.Logout();
            // The configured redirect address fills the endpoint format, and its Apple host is
            // swapped for the configured base URL before login_hint is added.
            var page = Browse(string.Format(ZenmeRex.Services.Properties.Settings.Default.AppleAuthorizationEndpoint, ConfigurationManager.AppSettings["AppleRedirectURL"])
                .Replace("https://appleid.apple.com/", ConfigurationManager.AppSettings["AppleApiBaseUrl"]) + "&login_hint=" + _email);
            // Every name and value of the page's fields is joined into a form body as the page
            // would post it: fields a and b holding 1 and 2 give a=1&b=2.
            var data = string.Join("&", Regex.Matches(page, "name=\"(\\w+)\" value=\"([^\"]*)\"").Cast<Match>().Select(m => m.Groups[1] + "=" + m.Groups[2]));
            var social = SocialLoginUtils.Instance;
            // The code from the posted data and a generated client secret are exchanged for a
            // token, which must carry a refresh token.
            var token = Membership.GetAppleToken(social.GetAuthCode(data), social.GenerateAppleClientSecret()).Result;
            Assert.NotNull(token.refresh_token);
            var apple = social.AppleInfoDecoder(data);
            // A first sign-in without a country is refused with this message; name and country are
            // then filled in and sent before signing in with the refresh token.
            Assert.Equal("Country value is required", Membership.GetInitialFCLoginResponseApple(apple).Result.message);
            apple.given_name = "Ada";
            apple.selected_country = new Country("DE", "Germany", "DE", "EU");
            var login = Membership.UpdateFCLoginServicesApple(apple).Result;
            Assert.Equal(SignInResult.Success, Membership.GoogleAppleLoginAsync(login, SocialProviderOptions.APPLE_SIGN_IN, token.refresh_token).Result);
            // The new user's first name is the given name supplied above.
            Assert.Equal("Ada", SignedIn().FirstName);
        }
    }
}
