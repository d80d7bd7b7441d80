/*
 * Builds the body that completes customer creation: the creation token from the start step, the
 * challenge, and the customer's non-empty fields as account data, taken from CustomerMapper.
 */
using Norvezo.Rest.GaldaLor.Model;
using Norvezo.Rest.GaldaLor.Request;

namespace Norvezo.Rest.GaldaLor.Mapper
{
    public static class CompleteCustomerCreationMapper
    {
        public static CompleteCustomerCreationRequest ToRepositoryEntity(string creationToken, string challenge, Customer customer)
        {
            return new CompleteCustomerCreationRequest
            {
                Challenge = challenge,
                CreationToken = creationToken,
                AccountData = CustomerMapper.ToRepositoryEntity(customer)
            };
        }
    }
}
