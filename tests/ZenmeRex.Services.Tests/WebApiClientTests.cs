/*
 * Sends real requests from WebApiClient to the cloud server started by the shared fixture. The
 * synchronous call returns null on a refused request unless the caller asks it to throw. The
 * asynchronous call returns a response object carrying the HTTP status and a null payload. Bodies
 * that are not a JSON object or list give null. Each test registers a fresh address, so accounts
 * do not collide on the shared server.
 */
using System.Collections.Generic;
using System.Net;
using RestSharp;
using Xunit;
using ZenmeRex.ModelEntities;
using ZenmeRex.Services.WebApiClients;

namespace ZenmeRex.Services.Tests
{
    /// <summary>
    /// Puts the class in the "cloud" collection so it shares the one server fixture, and xUnit runs
    /// the tests of that collection one after another.
    /// </summary>
    [Collection("cloud")]
    public class WebApiClientTests
    {
        private readonly CloudFixture _cloud;
        private readonly WebApiClient _client = new WebApiClient();

        public WebApiClientTests(CloudFixture cloud)
        {
            _cloud = cloud;
        }

        /// <summary>
        /// Registers the account with a PUT, requires an Ok status, then logs in with a POST and
        /// returns the token response.
        /// </summary>
        private LoginResponseDto RegisterAndLogin(string email, string password)
        {
            var registered = _client.SendRequest<UserResponseDto>(_cloud.Server.BaseUrl, "user/individual", Method.PUT, null,
                new IndividualUserDto { user = new UserAccountDto { emailAddr = email, pword = password }, organization = new OrganizationDto { name = "org" } });
            Assert.Equal(StatusCode.Ok, registered.status);
            return _client.SendRequest<LoginResponseDto>(_cloud.Server.BaseUrl, "login", Method.POST, null, new LoginDto { email = email, password = password });
        }

        [Fact]
        public void A_refused_request_throws_only_when_the_caller_asks_for_it()
        {
            var email = CloudFixture.NewEmail();
            RegisterAndLogin(email, "secret");
            var wrong = new LoginDto { email = email, password = "wrong" };

            // Without the flag the wrong password only yields null; with the final true the same
            // refusal throws and carries the 401 status.
            Assert.Null(_client.SendRequest<LoginResponseDto>(_cloud.Server.BaseUrl, "login", Method.POST, null, wrong));
            var failure = Assert.Throws<HttpResponseFailedException>(() =>
                _client.SendRequest<LoginResponseDto>(_cloud.Server.BaseUrl, "login", Method.POST, null, wrong, true));
            Assert.Equal(HttpStatusCode.Unauthorized, failure.HttpStatusCode);
        }

        [Fact]
        public void The_async_path_hands_back_a_refusal_with_its_status_and_no_token_gets_nothing()
        {
            var login = RegisterAndLogin(CloudFixture.NewEmail(), "secret");

            // The token goes in an "Authenticate" header; the async path returns the response
            // object even when the server refuses.
            var withToken = _client.SendRequestAsync<SubscriptionResponseDto>(_cloud.Server.BaseUrl, "subscription/unknown?activeOnly=true", Method.GET,
                new Dictionary<string, string> { { "Authenticate", login.token } }).Result;
            var withoutToken = _client.SendRequestAsync<ContainerListResponseDto>(_cloud.Server.BaseUrl, "organization/x/container", Method.GET).Result;

            // No subscription was ever posted, so none is granted.
            Assert.Equal(HttpStatusCode.NotFound, withToken.httpStatusCode);
            Assert.Null(withToken.Subscription);
            // Without the header the server answers 401 and the container list stays null.
            Assert.Equal(HttpStatusCode.Unauthorized, withoutToken.httpStatusCode);
            Assert.Null(withoutToken.ContainerList);
        }

        [Fact]
        public void A_body_that_is_not_a_json_object_or_list_is_not_sent()
        {
            // A plain string and a number are not accepted as bodies, so both calls give null.
            Assert.Null(_client.SendRequest<LoginResponseDto>(_cloud.Server.BaseUrl, "login", Method.POST, null, "plain text"));
            Assert.Null(_client.SendRequestAsync<LoginResponseDto>(_cloud.Server.BaseUrl, "login", Method.POST, null, 42).Result);
        }
    }
}
