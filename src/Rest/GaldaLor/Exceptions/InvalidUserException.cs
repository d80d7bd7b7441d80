/*
 * Thrown for one API error code; its message is fixed Portuguese text.
 */
using System;

namespace Norvezo.Rest.GaldaLor.Exceptions
{
    public class InvalidUserException : Exception
    {
        public InvalidUserException() : base("Email ou telefone inválido")
        {

        }
    }
}
