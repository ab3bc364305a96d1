/*
 * Checks phone numbers, http or https addresses and e-mail addresses, returning true only when the
 * whole text fits.
 */
using System;
using System.Text.RegularExpressions;

namespace MiraDor.Helpers
{
    internal class ValidationRules
    {
        public const string EmailPattern = @"^\s*[\w\-\+_']+(\.[\w\-\+_']+)*\@[A-Za-z0-9]([\w\.-]*[A-Za-z0-9])?\.[A-Za-z][A-Za-z\.]*[A-Za-z]$";

        public static bool IsPhoneNumber(string textPhone)
        {
            // Accepts digits, + ( ) # . /, whitespace, hyphen and the letters e, x, t, up to 13
            // characters; "+1 (555) 0100" passes at exactly 13.
            Regex regex = new Regex(@"^[0-9+\(\)#\.\s\/ext-]+$");
            return regex.IsMatch(textPhone) && (textPhone.Length <= 13);
        }

        public static bool IsUrl(string textUrl)
        {
            Uri uriResult;
            return Uri.TryCreate(textUrl, UriKind.Absolute, out uriResult)
                   && (uriResult.Scheme == Uri.UriSchemeHttp || uriResult.Scheme == Uri.UriSchemeHttps);
        }

        internal static bool IsEmail(string email)
        {

            if (Regex.IsMatch(email, EmailPattern))
            {

                // The anchored pattern makes this replace always empty once matched.
                if (Regex.Replace(email, EmailPattern, string.Empty).Length == 0)

                {

                    return true;

                }

                return false;

            }

            return false;

        }
    }

    
}
