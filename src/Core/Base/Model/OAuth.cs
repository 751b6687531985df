/*
 * Builds an OAuth 1.0 Authorization header from the session credentials: it collects the oauth
 * parameters, signs a base string of method, URL and all parameters with HMAC-SHA1, and returns
 * the oauth parameters with the signature as quoted pairs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Ixdalor.Core.Base.Util;
using Ixdalor.Core.SDK;

namespace Ixdalor.Core.Base.Model
{
    /// <summary>
    /// OAuth 1.0 HMAC-SHA1 Authorization header, signed with the session's credentials, with an
    /// oauth_body_hash of the request body.
    /// </summary>
    class OAuth
    {
        public string GetAuthorizationHeader(string method, string url, IDictionary parameters, string body)
        {
            Credentials credentials = Session.Instance.Credentials;
            // Ordinal ordering keeps the header's parameter order stable; a fresh nonce and the
            // current Unix time make each header differ.
            var oauthParams = new SortedDictionary<string, string>(StringComparer.Ordinal)
            {
                { "oauth_consumer_key", credentials.ConsumerKey },
                { "oauth_nonce", Guid.NewGuid().ToString("N") },
                { "oauth_signature_method", "HMAC-SHA1" },
                { "oauth_timestamp", DateUtil.GetUnixEpoc().ToString() },
                { "oauth_version", "1.0" },
                { "oauth_body_hash", SHA1Util.GetSHA1Base64(body) },
            };
            // Without a token, oauth_token is left out of both the signature and the header.
            if (!string.IsNullOrEmpty(credentials.Token))
            {
                oauthParams.Add("oauth_token", credentials.Token);
            }

            // The signature covers the oauth parameters, the given ones and the URL's query.
            var uri = new Uri(url);
            var signed = oauthParams.Select(p => Encode(p.Key) + "=" + Encode(p.Value)).ToList();
            if (parameters != null)
            {
                signed.AddRange(parameters.Keys.Cast<object>().Select(k => Encode(k.ToString()) + "=" + Encode(Convert.ToString(parameters[k]))));
            }
            // Query pairs are taken as they appear in the URL, already escaped, while the other
            // pairs are escaped here.
            signed.AddRange(uri.Query.TrimStart('?').Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries));
            signed.Sort(StringComparer.Ordinal);
            string baseString = method.ToUpperInvariant() + "&" + Encode(uri.GetLeftPart(UriPartial.Path)) + "&" + Encode(string.Join("&", signed));
            // A null token secret encodes as empty, so consumer secret "abc" with no token secret
            // gives the key "abc&".
            string key = Encode(credentials.ConsumerSecret) + "&" + Encode(credentials.TokenSecret);
            using (var hmac = new HMACSHA1(Encoding.UTF8.GetBytes(key)))
            {
                oauthParams.Add("oauth_signature", Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(baseString))));
            }
            // The header holds the oauth parameters and the signature, but not the given
            // parameters.
            return "OAuth " + string.Join(", ", oauthParams.Select(p => Encode(p.Key) + "=\"" + Encode(p.Value) + "\""));
        }

        private static string Encode(string value)
        {
            return Uri.EscapeDataString(value ?? string.Empty);
        }
    }
}
