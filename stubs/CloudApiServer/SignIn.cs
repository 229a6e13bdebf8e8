// Stand-in for the Google and Apple sign-in services (not to be had here), served by the cloud
// stand-in. Authorize (oauth/authorize, apple/auth/authorize) signs in the account whose e-mail
// is given as login_hint (what the user would type at the provider's page) and sends a one-time
// code with the given state to redirect_uri (for response_mode=form_post as a form that posts
// itself). The token services (google/oauth2/v4/token, google/token, apple/auth/token) change a
// code it issued (same client, redirect and PKCE verifier) or a refresh token it issued for tokens
// it makes itself; google/oauth2/v3/userinfo answers for its access tokens. Any other code or token
// is refused. The cloud's login takes an identity token it issued (authUser): a first sign-in is
// answered "Country value is required" and registers the user once a country is sent; an e-mail
// with a password account is answered 409. No licence, subscription or product is granted.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;

namespace CloudApiServer
{
    public sealed partial class CloudApi
    {
        private static readonly HashSet<string> SignInPaths = new HashSet<string>
        {
            "oauth/authorize", "apple/auth/authorize", "apple/redirect", "google/oauth2/v4/token", "google/token",
            "google/oauth2/v3/userinfo", "apple/auth/token",
        };

        // Codes and tokens this stand-in issued -> kind, provider, e-mail, client, redirect, challenge.
        private readonly Dictionary<string, JObject> _grants = new Dictionary<string, JObject>();

        private Reply SignIn(string route, NameValueCollection query, string authorization, byte[] body)
        {
            var provider = route.StartsWith("apple/") ? "APPLE" : "GOOGLE";
            if (route.EndsWith("authorize"))
            {
                return Authorize(provider, query);
            }
            if (route == "apple/redirect")
            {
                return new Reply { ContentType = "text/html", Body = Encoding.UTF8.GetBytes("<html><body>Please return to the app.</body></html>") };
            }
            if (route.EndsWith("userinfo"))
            {
                var access = Grant(authorization?.Replace("Bearer ", string.Empty), "access_token", provider);
                return access == null ? OAuthError(HttpStatusCode.Unauthorized, "invalid_token")
                    : Reply.Json(HttpStatusCode.OK, new JObject { ["email"] = access["email"] });
            }
            return Token(provider, Form(body, provider == "GOOGLE"));
        }

        private Reply Authorize(string provider, NameValueCollection query)
        {
            var redirect = query["redirect_uri"];
            var email = query["login_hint"];
            if (string.IsNullOrEmpty(redirect) || string.IsNullOrEmpty(email))
            {
                return OAuthError(HttpStatusCode.BadRequest, "invalid_request");
            }
            var fields = new Dictionary<string, string>
            {
                ["code"] = Issue("code", provider, email, query["client_id"], redirect, query["code_challenge"]),
                ["state"] = query["state"],
            };
            if ((query["response_type"] ?? string.Empty).Contains("id_token"))
            {
                fields["id_token"] = IdToken(provider, email, query["client_id"]);
            }
            fields = fields.Where(f => f.Value != null).ToDictionary(f => f.Key, f => f.Value);
            if (query["response_mode"] == "form_post")
            {
                var inputs = string.Concat(fields.Select(f => "<input type=\"hidden\" name=\"" + f.Key + "\" value=\"" + WebUtility.HtmlEncode(f.Value) + "\"/>"));
                return new Reply
                {
                    ContentType = "text/html",
                    Body = Encoding.UTF8.GetBytes("<html><body onload=\"document.forms[0].submit()\"><form method=\"post\" action=\"" + WebUtility.HtmlEncode(redirect) + "\">" + inputs + "</form></body></html>")
                };
            }
            var location = redirect + (redirect.Contains("?") ? "&" : "?") + string.Join("&", fields.Select(f => f.Key + "=" + Uri.EscapeDataString(f.Value)));
            return new Reply { Code = 302, ContentType = "text/html", Headers = { { "Location", location } } };
        }

        private Reply Token(string provider, JObject form)
        {
            var grantType = (string)form["grant_type"];
            var code = grantType == "authorization_code" ? (string)form["code"] : null;
            var grant = code != null ? Grant(code, "code", provider)
                : grantType == "refresh_token" ? Grant((string)form["refresh_token"], "refresh_token", provider) : null;
            if (grant == null || Differs(grant, form, "client_id") || Differs(grant, form, "redirect_uri")
                || ((string)grant["code_challenge"] != null && (string)grant["code_challenge"] != Base64Url(SHA256.Create().ComputeHash(Encoding.ASCII.GetBytes((string)form["code_verifier"] ?? string.Empty)))))
            {
                return OAuthError(HttpStatusCode.BadRequest, "invalid_grant");
            }
            var email = (string)grant["email"];
            var clientId = (string)grant["client_id"];
            var reply = new JObject
            {
                ["access_token"] = Issue("access_token", provider, email, clientId),
                ["expires_in"] = 3600,
                ["scope"] = "email profile",
                ["token_type"] = "Bearer",
                ["id_token"] = IdToken(provider, email, clientId),
            };
            if (code != null)
            {
                // A code is changed once only.
                _grants.Remove(code);
                reply["refresh_token"] = Issue("refresh_token", provider, email, clientId);
            }
            return Reply.Json(HttpStatusCode.OK, reply);
        }

        private Reply SocialLogin(JObject auth)
        {
            var grant = Grant((string)auth["tokenId"], "id_token", (string)auth["provider"]);
            if (grant == null)
            {
                return Reply.Json(HttpStatusCode.Unauthorized, new JObject { ["status"] = InvalidLogin, ["message"] = "invalid login" });
            }
            var email = (string)grant["email"];
            JObject user;
            if (_users.TryGetValue(email, out user) && user["pword"] != null)
            {
                return Reply.Json(HttpStatusCode.Conflict, new JObject { ["status"] = ObjectExists, ["message"] = "user exists" });
            }
            if (user == null)
            {
                if (string.IsNullOrEmpty((string)auth["country"]))
                {
                    return Reply.Json(HttpStatusCode.BadRequest, new JObject { ["status"] = BadRequest, ["message"] = "Country value is required" });
                }
                _users[email] = user = new JObject
                {
                    ["userAccountId"] = NewId(), ["organizationId"] = NewId(), ["roleId"] = "individual", ["emailAddr"] = email,
                    ["firstName"] = auth["givenName"], ["lastName"] = auth["familyName"], ["countryId"] = auth["country"],
                };
            }
            var token = Guid.NewGuid().ToString("N");
            _tokens[token] = email;
            return Reply.Json(HttpStatusCode.OK, new JObject { ["status"] = Ok, ["token"] = token, ["user"] = new JArray(Public(user)) });
        }

        private string Issue(string kind, string provider, string email, string clientId, string redirect = null, string challenge = null, string value = null)
        {
            value = value ?? Base64Url(Guid.NewGuid().ToByteArray());
            _grants[value] = new JObject
            {
                ["kind"] = kind, ["provider"] = provider, ["email"] = email, ["client_id"] = clientId,
                ["redirect_uri"] = redirect, ["code_challenge"] = challenge,
            };
            return value;
        }

        /// <summary>A token shaped as a JWT (header.claims.random) whose claims carry the e-mail.</summary>
        private string IdToken(string provider, string email, string clientId)
        {
            var claims = new JObject { ["iss"] = provider, ["aud"] = clientId, ["email"] = email };
            return Issue("id_token", provider, email, clientId, value: Base64Url(Encoding.UTF8.GetBytes("{\"alg\":\"HS256\",\"typ\":\"JWT\"}"))
                + "." + Base64Url(Encoding.UTF8.GetBytes(claims.ToString(Newtonsoft.Json.Formatting.None))) + "." + Base64Url(Guid.NewGuid().ToByteArray()));
        }

        private JObject Grant(string value, string kind, string provider)
        {
            JObject grant;
            return value != null && _grants.TryGetValue(value, out grant) && (string)grant["kind"] == kind && (string)grant["provider"] == provider ? grant : null;
        }

        private static bool Differs(JObject grant, JObject form, string name)
        {
            return !string.IsNullOrEmpty((string)grant[name]) && !string.IsNullOrEmpty((string)form[name]) && (string)grant[name] != (string)form[name];
        }

        /// <summary>Google's token services take the JSON body the Google client sends; Apple's takes a form only.</summary>
        private static JObject Form(byte[] body, bool json)
        {
            var text = Encoding.UTF8.GetString(body).Trim();
            if (json && text.StartsWith("{"))
            {
                return JObject.Parse(text);
            }
            var form = new JObject();
            foreach (var pair in text.Split('&').Select(p => p.Split(new[] { '=' }, 2)).Where(p => p.Length == 2))
            {
                form[WebUtility.UrlDecode(pair[0])] = WebUtility.UrlDecode(pair[1]);
            }
            return form;
        }

        private static Reply OAuthError(HttpStatusCode code, string error)
        {
            return Reply.Json(code, new JObject { ["error"] = error });
        }

        private static string Base64Url(byte[] bytes)
        {
            return Convert.ToBase64String(bytes).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        }
    }
}
