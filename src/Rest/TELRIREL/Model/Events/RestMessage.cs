/*
 * Holds one event message with its title, body, creation time and read state.
 */
namespace Norvezo.Rest.TELRIREL.Model.Events
{
    using System;
    using Newtonsoft.Json;

    public class RestMessage
    {
        public int MessageId { get; set; }
        public int EventId { get; set; }
        public string Title { get; set; }
        public string Message { get; set; }
        /// <summary>
        /// The JSON key "Message_id" is bound here and not to MessageId. The two ids are separate
        /// values and are easy to confuse.
        /// </summary>
        [JsonProperty(PropertyName = "Message_id")]
        public string PushServiceMessageId { get; set; }
        public DateTime Created { get; set; }
        /// <summary>
        /// Nullable, so besides true and false the value can be unset.
        /// </summary>
        public bool? Viewed { get; set; }
    }
}
