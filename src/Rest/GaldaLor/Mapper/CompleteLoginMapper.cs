/*
 * Converts between the login-completion call and plain values. On the request side it pairs the
 * login token and challenge with account data from CustomerMapper. On the response side it keeps
 * only the session token.
 */
using Norvezo.Rest.GaldaLor.Model;
using Norvezo.Rest.GaldaLor.Request;
using Norvezo.Rest.GaldaLor.Response;

namespace Norvezo.Rest.GaldaLor.Mapper
{
    public class CompleteLoginMapper
    {
        public static CompleteLoginRequest ToRepositoryEntity(string loginToken, string challenge, Customer customer)
        {
            return new CompleteLoginRequest
            {
                Challenge = challenge,
                LoginToken = loginToken,
                AccountData = CustomerMapper.ToRepositoryEntity(customer)
            };
        }

        /// <summary>
        /// Also used for customer creation, which returns the same response type; a null response
        /// yields null.
        /// </summary>
        public static string ToDomainEntity(CompleteLoginResponse response)
        {
            return response?.SessionToken;
        }
    }
}
