// Stand-in for Amazon.CognitoIdentity.CognitoAWSCredentials (sign-in, not to be had here): no
// Cognito identity pool can be reached, so the unauthenticated role is anonymous credentials.
using Amazon;
using Amazon.Runtime;

namespace Amazon.CognitoIdentity
{
    public class CognitoAWSCredentials : AnonymousAWSCredentials
    {
        public CognitoAWSCredentials(string accountId, string identityPoolId, string unAuthRoleArn, string authRoleArn, RegionEndpoint region)
        {
        }
    }
}
