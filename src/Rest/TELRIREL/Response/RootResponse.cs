/*
 * Wraps any reference-type payload as a list of Items together with a Pages count.
 */
using System.Collections.Generic;

namespace Norvezo.Rest.TELRIREL.Response
{
    public class RootResponse<TResponseType> where TResponseType : class
    {
        public IList<TResponseType> Items { get; set; }
        public int Pages { get; set; }
    }
}
