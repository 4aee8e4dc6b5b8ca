/// Project Specific Using Clauses
using System;
using System.Net.Mime;

namespace Obretor.Net.Tools.SDK.Core.MailServices
{
public static class MailUtils
{
    public static bool ValidateEmailAddress(string value)
    {
        if (String.IsNullOrEmpty(value)){
            return false;
        }

        // Be sure the value doesn't contain invalid characters (spaces or others)…
        value = value.Trim();
        char[] invalidchars = { ' ', '/', '\\', '[', ']', ':', ';', '|', '=', ',', '+', '*', '?', '<', '>', '"', '"' };
        if (value.IndexOfAny(invalidchars) >= 0) {
            return false;
        }

        string[] splitted = value.Split('@');
        /* If it doesn't have EXACTLY one '@'… */
        if (splitted.Length != 2)
        {
            return false;
        }
        // LocalPart must not start or end with a .
        if (splitted[0].Length == 0 || splitted[0].StartsWith(".") || splitted[0].EndsWith("."))
        {
            return false;
        }
        // Host part must not start or end with a . or have a length less than 1, and must contain a .
        if (splitted[1].Length == 0 || splitted[1].StartsWith(".") || splitted[1].EndsWith(".") || !(splitted[1].Contains("."))) 
        {
            return false;
        }

        // All right :)
        return true;
    }
	
}
}
