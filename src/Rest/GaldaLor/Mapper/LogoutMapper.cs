/*
 * Wraps a session token, such as CompleteLogin returns, in the logout body.
 */
using Norvezo.Rest.GaldaLor.Request;

namespace Norvezo.Rest.GaldaLor.Mapper
{
    public class LogoutMapper
    {
        public static LogoutRequest ToRepositoryEntity(string sessionToken)
        {
            return new LogoutRequest
            {
                SessionToken = sessionToken
            };
        }
    }
}
