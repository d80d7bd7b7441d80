/*
 * Flattens a Customer into the string dictionary sent as account data, adding a key only for
 * fields that hold a value.
 */
using Norvezo.Rest.GaldaLor.Model;
using System.Collections.Generic;

namespace Norvezo.Rest.GaldaLor.Mapper
{
    public static class CustomerMapper
    {
        /// <summary>
        /// A null customer gives an empty dictionary, because every check uses customer?. For
        /// example, FullName set, PhoneNumber an empty string and every other field null gives a
        /// single entry, fullName. CustomerId is never sent.
        /// </summary>
        public static Dictionary<string, string> ToRepositoryEntity(Customer customer)
        {
            var dictionary =  new Dictionary<string, string>();

            if (!string.IsNullOrEmpty(customer?.EmailAddress))
            {
                dictionary.Add("emailAddress", customer.EmailAddress);
            }

            if (!string.IsNullOrEmpty(customer?.PhoneNumber))
            {
                dictionary.Add("phoneNumber", customer.PhoneNumber);
            }

            if (!string.IsNullOrEmpty(customer?.FullName))
            {
                dictionary.Add("fullName", customer.FullName);
            }

            if (!string.IsNullOrEmpty(customer?.Employer))
            {
                dictionary.Add("employer", customer.Employer);
            }

            if (!string.IsNullOrEmpty(customer?.JobPosition))
            {
                dictionary.Add("jobPosition", customer.JobPosition);
            }

            if (!string.IsNullOrEmpty(customer?.CpfCnpj))
            {
                dictionary.Add("cpf", customer.CpfCnpj);
            }

            if (customer?.Birthdate != null)
            {
                // Written as a four-digit year, then month and day; the time of day is dropped.
                dictionary.Add("birthdate", customer.Birthdate.Value.ToString("yyyy-MM-dd"));    
            }

            return dictionary;
        }
    }
}
