using Norvezo.Rest.GaldaLor.Model;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Norvezo.Rest.GaldaLor.Request
{
    public class LoginRequest
    {
        [JsonProperty("identifier")]
        public string Identifier { get; set; }

        [JsonProperty("sendSms")]
        public bool SendSms { get; set; }

        /// <summary>
        /// Filled from DeviceInformationUtil.Get by LoginRequestMapper.
        /// </summary>
        [JsonProperty("device")]
        public DeviceModel Device { get; set; }

        /// <summary>
        /// Devolver o objeto Customer no login e ter o dados cadastrais do cliente,
        /// preencher quais os dados obrigatórios;
        /// </summary>
        [JsonProperty("requiredAccountData")]
        public IList<string> RequiredAccountData { get; set; }

        /// <summary>
        /// Built as the runtime platform name plus a fixed suffix.
        /// </summary>
        [JsonProperty("applicationId")]
        public string ApplicationId { get; set; }
    }
}
