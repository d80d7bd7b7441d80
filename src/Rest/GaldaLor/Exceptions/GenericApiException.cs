/*
 * Carries a failed API call's message out of LoginRest.
 */
using System;

namespace Norvezo.Rest.GaldaLor.Exceptions
{
    public class GenericApiException : Exception
    {
        public GenericApiException(string message) : base(message)
        {

        }
    }
}
