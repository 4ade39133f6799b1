/*
 * Turns raw search text into criteria in three independent ways: whitespace-separated terms with
 * double-quoted phrases, a list of distinct GUIDs, or a single property comparison written as
 * op(name,value). GetSearchTerms runs a small character state machine over TokenizerState, then
 * RemoveDuplicates drops repeated terms while keeping first-seen order. GetSearchGuids splits on
 * semicolons, spaces and commas and keeps only tokens that parse as GUIDs.
 * ParseAsPropertyValueQuery returns null rather than throwing whenever the text does not fit the
 * pattern or the resulting PropertyValueSearchCrit fails IsValid.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Linq;
using Tordaza.BowTieXP.Notifications;
using System.Runtime.CompilerServices;

namespace Tordaza.BowTieXP.Data
{
    public static class QueryParser
    {
        /// <summary>
        /// Splits the query into search terms. Terms are separated by whitespace; text enclosed
        /// in double quotes forms a single term, embedded spaces included.
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public static String[] GetSearchTerms(String query)
        {
            List<string> searchTerms = new List<string>();
            // Normal sits between terms, Word collects an unquoted term, and Quoted collects
            // everything up to the next double quote, whitespace included.
            TokenizerState state = TokenizerState.Normal;
            StringBuilder token = null;
            // A null query throws here; an empty or all-whitespace query yields an empty array.
            foreach (var ch in query)
            {
                switch (state)
                {
                    case TokenizerState.Normal:
                        if (!char.IsWhiteSpace(ch))
                        {
                            if (ch == '\"')
                            {
                                token = new StringBuilder();    // don't include opening double quote
                                state = TokenizerState.Quoted;
                            }
                            else
                            {
                                token = new StringBuilder();
                                token.Append(ch);
                                state = TokenizerState.Word;
                            }
                        }
                        break;
                    // A quote only opens a phrase at the start of a term; inside a word it is kept
                    // as an ordinary character, so ab"c stays ab"c.
                    case TokenizerState.Word:
                        if (char.IsWhiteSpace(ch))
                        {
                            searchTerms.Add(token.ToString());
                            state = TokenizerState.Normal;
                        }
                        else
                            token.Append(ch);
                        break;
                    case TokenizerState.Quoted:
                        // A phrase ends at the next quote even without following whitespace, so
                        // "a"b gives the terms a and b, and "" adds an empty term.
                        if (ch == '\"')
                        {
                            searchTerms.Add(token.ToString()); // don't include closing double quote
                            state = TokenizerState.Normal;
                        }
                        else
                            token.Append(ch);
                        break;

                    default:
                        throw new InvalidOperationException("Unknown tokenizer state");
                }
            }

            // Input that ends mid-term never reached the whitespace or quote that would have
            // stored it.
            switch (state)
            {
                case TokenizerState.Word: searchTerms.Add(token.ToString()); break;

                // An unclosed quote is re-split as plain words, e.g. foo "bar baz gives foo, bar,
                // baz; the token holds no quote, so the recursion stops after one level.
                case TokenizerState.Quoted:
                    foreach (var s in GetSearchTerms(token.ToString()))
                        searchTerms.Add(s);
                    break;
            }

            return RemoveDuplicates(searchTerms);
        }

        public static Guid[] GetSearchGuids(String query)
        {
            List<Guid> guids = new List<Guid>();
            // Tokens that are not GUIDs are skipped silently.
            foreach (var searchTerm in query.Split(new string[] { ";", " ", ","}, StringSplitOptions.RemoveEmptyEntries))
            {
                Guid guidValue = Guid.Empty;
                if (TryParseGuid(searchTerm, out guidValue))
                {
                    // Duplicates are compared by value, so the same GUID written with and without
                    // braces counts once.
                    if (guids.Contains(guidValue))
                        continue;
                    guids.Add(guidValue);
                }
            }
            return guids.ToArray();
        }

        /// <summary>
        /// Parsed property comparison; defaults to Equals with empty name and value.
        /// </summary>
        public class PropertyValueSearchCrit
        {
            public enum OperatorEnum { Equals, NotEqual, Like, GreaterThan, GreaterOrEqual, LessThan, LessOrEqual }

            private string propertyName = "";
            private string valueText = "";
            private OperatorEnum operatorValue = OperatorEnum.Equals;
            private bool matchCase = false;

            public string PropertyName { get => propertyName; set => propertyName = value; }
            public string Value { get => valueText; set => valueText = value; }
            public OperatorEnum Operator { get => operatorValue; set => operatorValue = value; }
            public bool MatchCase { get => matchCase; set => matchCase = value; }
            
            public bool IsValid
            {
                get
                {
                    if (String.IsNullOrEmpty(PropertyName))
                        return false;
                    // A name is always required, and only Like rejects an empty value, so =(Name,)
                    // is accepted.
                    if (Operator == OperatorEnum.Like && String.IsNullOrEmpty(Value))
                        return false;
                    return true;
                }
            }
        }

        public static PropertyValueSearchCrit ParseAsPropertyValueQuery(string input)
        {
            PropertyValueSearchCrit result = new PropertyValueSearchCrit();
            string s = input.Trim();
            if (!s.EndsWith(")"))
                return null;

            // Length of the operator prefix including the opening parenthesis; two-character
            // operators raise it to 3.
            int valueOffset = 2;
            if (s.StartsWith("=("))
            {
                result.Operator = PropertyValueSearchCrit.OperatorEnum.Equals;
            }
            else if (s.StartsWith("<("))
            {
                result.Operator = PropertyValueSearchCrit.OperatorEnum.LessThan;
            }
            else if (s.StartsWith(">("))
            {
                result.Operator = PropertyValueSearchCrit.OperatorEnum.GreaterThan;
            }
            else if (s.StartsWith("<>("))
            {
                valueOffset = 3;
                result.Operator = PropertyValueSearchCrit.OperatorEnum.NotEqual;
            }
            else if (s.StartsWith("<=("))
            {
                valueOffset = 3;
                result.Operator = PropertyValueSearchCrit.OperatorEnum.LessOrEqual;
            }
            else if (s.StartsWith(">=("))
            {
                valueOffset = 3;
                result.Operator = PropertyValueSearchCrit.OperatorEnum.GreaterOrEqual;
            }
            else if (s.StartsWith("~("))
            {
                result.Operator = PropertyValueSearchCrit.OperatorEnum.Like;
            }
            else
                return null;

            // The first comma splits name from value, so a value may contain commas but a name
            // cannot.
            int commaIndex = s.IndexOf(",");
            if (commaIndex < 0)
            {
                return null;
            }

            // For >=(Likelihood, 3): offset 3, comma at 13, so the name is Substring(3, 10) =
            // Likelihood; the name is not trimmed.
            string propname = s.Substring(valueOffset, commaIndex - valueOffset);
            // The length drops the comma and the closing parenthesis; for >=(Likelihood, 3) it is
            // 17-13-2 = 2, giving " 3", trimmed to 3.
            string value = s.Substring(commaIndex + 1, s.Length - commaIndex - 2).Trim();

            // Trim strips every leading and trailing quote, so ""x"" becomes x and a lone "
            // becomes empty.
            if (value.StartsWith("\"") && value.EndsWith("\""))
                value = value.Trim(new char[] { '\"' });

            result.PropertyName = propname;
            result.Value = value;

            if (result.IsValid)
                return result;
            return null;
        }

        private enum TokenizerState { Normal, Word, Quoted };

        /// <summary>
        /// Yields false and Guid.Empty for any text that is not a GUID.
        /// </summary>
        static bool TryParseGuid(string text, out Guid guid)
        {
            try
            {
                if (Guid.TryParse(text, out guid))
                {
                    return true;
                }
            }
            catch (FormatException) { }
            guid = Guid.Empty;
            return false;
        }

        /// <summary>
        /// Keeps the first occurrence of each term by exact, case-sensitive comparison, e.g. a, b,
        /// a, A gives a, b, A.
        /// </summary>
        static string[] RemoveDuplicates(IEnumerable<string> terms)
        {
            List<string> uniqueTerms = new List<string>();
            foreach (string term in terms)
            {
                bool isNew = true;
                foreach (var existing in uniqueTerms)
                    if (term == existing)
                    {
                        isNew = false;
                        break;
                    }
                if (isNew) uniqueTerms.Add(term);
            }
            return uniqueTerms.ToArray();
        }
    }
}
