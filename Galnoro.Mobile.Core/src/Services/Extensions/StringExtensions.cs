/*
 * Loose email check: non-null text, trimmed, with one '@' and a dot after it, and no whitespace.
 */
using System.Text.RegularExpressions;

namespace Galnoro.Mobile.Core.Services.Extensions
{
    public static class StringExtensions
    {
        private static readonly Regex emailPattern = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s]+$");

        public static bool IsValidEmail(this string text) => text != null && emailPattern.IsMatch(text.Trim());
    }
}
