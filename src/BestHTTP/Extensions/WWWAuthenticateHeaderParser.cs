/*
 * Splits a WWW-Authenticate header value into HeaderValue entries, stored in Values: first the
 * trimmed, lowercased leading word, then one entry per key read up to '=' with its possibly quoted
 * value.
 */
using System;
using System.Collections.Generic;

namespace BestHTTP.Extensions
{
    public sealed class WWWAuthenticateHeaderParser : KeyValuePairList
    {
        public WWWAuthenticateHeaderParser(string headerValue)
        {
            this.Values = ParseQuotedHeader(headerValue);
        }

        private List<HeaderValue> ParseQuotedHeader(string str)
        {
            List<HeaderValue> result = new List<HeaderValue>();
            
            // A null header leaves the list empty.
            if (str != null)
            {
                int pos = 0;
                string firstLWord = str.Read(ref pos, (ch) => !char.IsWhiteSpace(ch) && !char.IsControl(ch), true).TrimAndLower();
                // The leading word is added as a key with no value.
                result.Add(new HeaderValue(firstLWord));
 
                while (pos < str.Length)
                {
                    string headerKey = str.Read(ref pos, '=', true).TrimAndLower();
                    HeaderValue headerValue = new HeaderValue(headerKey);
                    // Whitespace after '=' is skipped so the value read starts at its text or
                    // opening quote.
                    str.SkipWhiteSpace(ref pos);
                    headerValue.Value = str.ReadPossibleQuotedText(ref pos);
 
                    result.Add(headerValue);
                }
            }
            
            return result;
        }
    }
}
