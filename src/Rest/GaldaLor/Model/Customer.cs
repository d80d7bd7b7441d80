/*
 * Holds the customer data exchanged with the login API. CustomerMapper copies each field except
 * CustomerId into account data, under the same key as its JsonProperty name. CpfCnpj travels under
 * the key cpf.
 */
using Newtonsoft.Json;
using System;

namespace Norvezo.Rest.GaldaLor.Model
{
    public class Customer
    {
        [JsonProperty("customerId")]
        public string CustomerId { get; set; }

        [JsonProperty("phoneNumber")]
        public string PhoneNumber { get; set; }

        [JsonProperty("emailAddress")]
        public string EmailAddress { get; set; }

        [JsonProperty("fullName")]
        public string FullName { get; set; }

        [JsonProperty("employer")]
        public string Employer { get; set; }

        [JsonProperty("jobPosition")]
        public string JobPosition { get; set; }

        [JsonProperty("cpf")]
        public string CpfCnpj { get; set; }

        [JsonProperty("birthdate")]
        public DateTime? Birthdate { get; set; }
    }
}
