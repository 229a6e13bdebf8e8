// Stand-in for Amazon.CognitoIdentity.CognitoAWSCredentials (sign-in, not to be had here): no
// Cognito identity pool can be reached, so the unauthenticated role is anonymous credentials.
// The pool settings are kept as given.
using Amazon;
using Amazon.Runtime;

namespace Amazon.CognitoIdentity
{
    public class CognitoAWSCredentials : AnonymousAWSCredentials
    {
        public CognitoAWSCredentials(string accountId, string identityPoolId, string unAuthRoleArn, string authRoleArn, RegionEndpoint region)
        {
            AccountId = accountId;
            IdentityPoolId = identityPoolId;
            UnAuthRoleArn = unAuthRoleArn;
            AuthRoleArn = authRoleArn;
            Region = region;
        }

        public string AccountId { get; }

        public string IdentityPoolId { get; }

        public string UnAuthRoleArn { get; }

        public string AuthRoleArn { get; }

        public RegionEndpoint Region { get; }
    }
}
