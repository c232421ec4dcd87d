/*
 * Rewrites a property-list condition string into an expression over ParamName and Value, an
 * expression that indexes a dictionary named it, or the set of parameter names it mentions. Each
 * entry point returns null for blank input and normalizes the text first.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Common.Infrastructure.Common.Extensions;

namespace Luminar4.Core.Filters.LogicalOperation
{
    public static class LogicalExpressionsParser
    {
        /// <summary>
        /// Lazily matches from just after "(" to just before ".value", with neither included; in
        /// "(gamma.value = 1)" it matches "gamma".
        /// </summary>
        private const string Pattern = @"(?<=\()(.*?)(?=\.value)";
        private static readonly Regex _regex = new Regex(Pattern, RegexOptions.Compiled);

        public static string ParseExpression(string plistCondition)
        {
            if (string.IsNullOrWhiteSpace(plistCondition))
                return null;

            plistCondition = PreparePlistCondition(plistCondition);

            // "(gamma.value = 1)" becomes "(ParamName == \"gamma\").value = 1)" after the regex,
            // then "(ParamName == \"gamma\") && (Value == 1)".
            return _regex.Replace(plistCondition, "ParamName == \"$1\")")
                         .Replace(".value = ", " && (Value == ")
                         .Replace(".value != ", " && (Value != ")
                         .Replace("&amp;", "&");
        }

        public static string ParseToDictionaryExpression(string plistCondition)
        {
            if (string.IsNullOrWhiteSpace(plistCondition))
                return null;

            plistCondition = PreparePlistCondition(plistCondition);

            // "(gamma.value = 1)" becomes "(it[\"gamma\"] != null && it[\"gamma\"].Value = 1)".
            return _regex.Replace(plistCondition, "it[\"$1\"] != null && it[\"$1\"]")
                         .Replace(".value", ".Value")
                         .Replace("&amp;", "&");
        }

        public static ICollection<string> ParseDependencies(string plistCondition)
        {
            if (string.IsNullOrWhiteSpace(plistCondition))
                return null;

            plistCondition = PreparePlistCondition(plistCondition);

            // A name tested more than once appears a single time in the set.
            return _regex.Matches(plistCondition)
                         .Select(match => match.Value)
                         .ToHashSet();
        }

        private static string PreparePlistCondition(string plistCondition)
        {
            plistCondition = plistCondition.Trim();
            // Wrapping puts a "(" before the first name so the regex can match it; "gamma.value =
            // 1" becomes "(gamma.value = 1)".
            if (!plistCondition.StartsWith("("))
                plistCondition = $"({plistCondition})";
			
            plistCondition = plistCondition.RemoveSubstring("SELF.").RemoveSubstring("&apos;").RemoveSubstring("'");
            return plistCondition;
        }
    }
}
