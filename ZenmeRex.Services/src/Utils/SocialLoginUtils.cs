// Stand-in for the Google and Apple sign-in helpers (sign-in, not to be had here): the Apple
// form reply (code=...&id_token=...&user=...) is read as it comes; the Apple client secret needs
// the signing key, which is not here, so none is made; a token refresh asks the provider through
// GoogleClient/AppleClient and logs in to the cloud with the identity token it gives back.
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Catel.IoC;
using Newtonsoft.Json.Linq;
using ZenmeRex.Logger;
using ZenmeRex.Services.Utils.Interfaces;
using ZenmeRex.Services.WebApiClients;
using ZenmeRex.Services.WebApiClients.Default;

namespace ZenmeRex.Services.Utils
{
    /// <summary>
    /// Holds no state of its own: every call reads its input, the application settings or a service
    /// resolved at call time, so the one shared instance can serve any caller.
    /// </summary>
    public class SocialLoginUtils : ISocialLoginUtils
    {
        /// <summary>
        /// Lazy&lt;T&gt; with its default mode creates the instance once, on first use of Instance,
        /// even when several threads ask at the same time.
        /// </summary>
        private static readonly Lazy<SocialLoginUtils> LazyInstance = new Lazy<SocialLoginUtils>(() => new SocialLoginUtils());

        public static ISocialLoginUtils Instance => LazyInstance.Value;

        /// <summary>
        /// Returns null, after logging, on any failure, so a caller tests for null rather than
        /// catching.
        /// </summary>
        public AppleUserInfoDTO AppleInfoDecoder(string data)
        {
            try
            {
                var idToken = GetField(data, "id_token");
                // An id_token has the form header.payload.signature, and the second segment is
                // base64url; mapping '-' to '+' and '_' to '/' turns it into standard base64.
                var payload = idToken.Split('.')[1].Replace('-', '+').Replace('_', '/');
                // Restores the '=' padding base64url drops: a 10-character payload gives (4 - 10 %
                // 4) % 4 = 2 and is padded to 12, while a 12-character one gives (4 - 0) % 4 = 0
                // and stays as it is.
                var claims = JObject.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(payload.PadRight(payload.Length + (4 - payload.Length % 4) % 4, '='))));
                var user = GetField(data, "user");
                // With no user field the name is null, and given_name and family_name come out
                // null while email still comes from the token.
                var name = user != null ? JObject.Parse(user)["name"] : null;
                return new AppleUserInfoDTO
                {
                    id_token = idToken,
                    email = (string)claims["email"],
                    given_name = (string)name?["firstName"],
                    family_name = (string)name?["lastName"]
                };
            }
            catch (Exception ex)
            {
                // Reached when id_token is missing (null.Split), has no '.' (index out of range),
                // or holds bad base64 or JSON.
                ZenmeRexLogger.Logger.LogException("AppleInfoDecoder", ex);
                return null;
            }
        }

        public string GenerateAppleClientSecret()
        {
            ZenmeRexLogger.Logger.LogWarning("GenerateAppleClientSecret: no Apple signing key is available, no client secret is made.");
            return null;
        }

        public string GetAuthCode(string data)
        {
            return GetField(data, "code");
        }

        public async Task<LoginResponseDto> GoogleLoginRefresh(string refreshToken)
        {
            // The refresh request carries the Google client id and the client secret from the
            // application settings.
            var refresh = await new GoogleClient().GetGoogleRefreshInfoAsync(RefreshRequest(Properties.Settings.Default.googleClientId, Properties.Settings.Default.clientSecret, refreshToken));
            return await LoginWithIdToken(refresh, "GOOGLE");
        }

        public async Task<LoginResponseDto> AppleLoginRefresh(string refreshToken)
        {
            // Unlike the Google path, the client secret here comes from GenerateAppleClientSecret
            // instead of from settings.
            var refresh = await new AppleClient().GetAppleRefreshInfoAsync(RefreshRequest(Properties.Settings.Default.appleClientId, GenerateAppleClientSecret(), refreshToken));
            return await LoginWithIdToken(refresh, "APPLE");
        }

        private static JObject RefreshRequest(string clientId, string clientSecret, string refreshToken)
        {
            // These are the fields of the OAuth 2.0 refresh-token grant.
            return new JObject
            {
                { "client_id", clientId },
                { "client_secret", clientSecret },
                { "refresh_token", refreshToken },
                { "grant_type", "refresh_token" }
            };
        }

        private static async Task<LoginResponseDto> LoginWithIdToken(GoogleRefreshResponseDTO refresh, string provider)
        {
            // A null reply or one without an id_token ends the refresh with null, and the cloud is
            // not called.
            if (string.IsNullOrEmpty(refresh?.id_token))
            {
                return null;
            }
            // Both providers go through the same cloud login call and differ only in the provider
            // label sent with the token.
            return await ServiceLocator.Default.ResolveType<IZenmeRexClient>().LoginGoogleAsync(
                new GoogleAppleSelmetraRequestDto { authUser = new OAuthDto { tokenId = refresh.id_token, provider = provider } });
        }

        private static string GetField(string data, string name)
        {
            // Null data counts as empty, a leading '?' is dropped, and each pair is split at its
            // first '=' only, so "a=b=c" gives name "a" and value "b=c"; pairs with no '=' are
            // skipped, names match case-sensitively, and the first match wins.
            var field = (data ?? string.Empty).TrimStart('?').Split('&').Select(p => p.Split(new[] { '=' }, 2))
                .FirstOrDefault(p => p.Length == 2 && p[0] == name);
            // '+' becomes a space before unescaping, as in form encoding: "a+b%2Bc" becomes "a
            // b%2Bc" and then "a b+c".
            return field != null ? Uri.UnescapeDataString(field[1].Replace('+', ' ')) : null;
        }
    }
}
