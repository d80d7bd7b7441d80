/*
 * Wraps the login token from StartLogin in the body used to resend the challenge by SMS or email.
 */
using Norvezo.Rest.GaldaLor.Request;

namespace Norvezo.Rest.GaldaLor.Mapper
{
    public class ResendChallengeRequestMapper
    {
        public static ResendChallengeRequest ToRepositoryEntity(string loginToken)
        {
            return new ResendChallengeRequest
            {
                LoginToken = loginToken
            };
        }
    }
}
