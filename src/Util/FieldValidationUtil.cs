/*
 * Provides an email format check and a string extension that swaps accented letters for plain
 * ones.
 */
using System.Net.Mail;

namespace Norvezo.Util
{
    public static class FieldValidationUtil
    {
        public static bool IsEmailAddress(string email)
        {
            if (string.IsNullOrEmpty(email))
            {
                return false;
            }
            // The address counts as valid when MailAddress can parse it. Only FormatException is
            // caught, so any other exception type propagates to the caller.
            try
            {
                new MailAddress(email);
                return true;
            }
            catch (System.FormatException)
            {
                return false;
            }
        }

        public static string RemoverAcentos(this string texto)
        {
            var comAcentos = "ÄÅÁÂÀÃäáâàãÉÊËÈéêëèÍÎÏÌíîïìÖÓÔÒÕöóôòõÜÚÛüúûùÇç";
            var semAcentos = "AAAAAAaaaaaEEEEeeeeIIIIiiiiOOOOOoooooUUUuuuuCc";
            // Each character of the first table is replaced by the character at the same index in
            // the second, using one Replace pass per character. A null texto throws on the first
            // Replace.
            for (int i = 0; i < comAcentos.Length; i++)
            {
                texto = texto.Replace(comAcentos[i].ToString(), semAcentos[i].ToString());
            }
            return texto;
        }
    }
}
