/*
 * The helper's single argument as DoElevatedWork reads it: Base64 text of a blob protected for
 * the current user, holding the name/value pairs that fill the shared argument dictionary.
 */
namespace Shell.UI.Helper
{
    using System;
    using System.Collections.Specialized;
    using System.Security.Cryptography;
    using System.Text;

    internal static class ProtectedArguments
    {
        internal static void Decode(string argument, StringDictionary arguments)
        {
            // The single argument is Base64 text of a blob protected for the current user. If
            // it was not protected by that same user, decryption throws and the caller's catch
            // reports it.
            var data = ProtectedData.Unprotect(Convert.FromBase64String(argument), null, DataProtectionScope.CurrentUser);
            // The plain text is a set of UTF-8 tokens separated by spaces, each in the form
            // "name:value" with the value itself in Base64, so a value may contain spaces or
            // colons. For example, "Key:YQ==" stores "a" under Key.
            var strEnvVarValues = Encoding.UTF8.GetString(data).Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var strEnvVarValue in strEnvVarValues)
            {
                var keyVal = strEnvVarValue.Split(new char[] { ':' });
                // A token without a colon, invalid Base64 or a repeated name throws here and
                // is reported through the caller's catch.
                arguments.Add(keyVal[0], Encoding.UTF8.GetString(Convert.FromBase64String(keyVal[1])));
            }
        }
    }
}
