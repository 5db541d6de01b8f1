/*
 * Checks e-mail address syntax with two regular expressions, and validates lists of addresses
 * separated by commas, semicolons or spaces.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace ColorTools
{
    public static class EmailValidator
    {
        public static Boolean IsValidEmail(String email)
        {
            if (String.IsNullOrEmpty(email)) return false;

            // Both patterns ignore case and are anchored only at the start. This one needs a local
            // part, @, a domain label, a dot and at least two more label characters; text after
            // that match is not examined.
            var regexSimpleCheckOnly = new Regex(@"^[-a-z0-9!#$%&'*+/=?^_`{|}~]+(?:\.[-a-z0-9!#$%&'*+/=?^_`{|}~]+)*@[a-z0-9-]+\.[a-z0-9-][a-z0-9-]+", RegexOptions.IgnoreCase);
            // Alternative form with a bracketed literal of four dot-separated groups of one to
            // three digits after @.
            var regexAbsoluteCheckWIpAddresses = new Regex(@"^[-a-z0-9!#$%&'*+/=?^_`{|}~]+(?:\.[-a-z0-9!#$%&'*+/=?^_`{|}~]+)*@\[\d{1,3}\.\d{1,3}\.\d{1,3}\.\d{1,3}\]", RegexOptions.IgnoreCase);

            return regexSimpleCheckOnly.IsMatch(email) || regexAbsoluteCheckWIpAddresses.IsMatch(email);
        }

        public static String[] SplitAddresses(String emailAddresses)
        {
            var nonUniqueEmailAddresses = emailAddresses.Split(new[] { ",", ";", " " }, StringSplitOptions.RemoveEmptyEntries);
            var emailAddressesList = new List<String>();
            for (Int32 i = 0; i < nonUniqueEmailAddresses.Length; i++)
            {
                String emailAddress = nonUniqueEmailAddresses[i].Trim();
                // Trim also removes tabs and other whitespace not used as separators, and
                // duplicates are kept.
                if (emailAddress != "") emailAddressesList.Add(emailAddress);
            }

            return emailAddressesList.ToArray();
        }

        public static Boolean AreValidEmails(String addressesString)
        {
            // A string made only of separators yields no addresses, so the loop never runs and the
            // result is true.
            if (String.IsNullOrEmpty(addressesString)) return false;

            String[] addresses = SplitAddresses(addressesString);
            for (Int32 i = 0; i < addresses.Length; i++)
            {
                if (!IsValidEmail(addresses[i])) return false;
            }

            return true;
        }
    }
}
