/*
 * Builds a purchase URL from a base address and named query parameters, and appends a checksum
 * computed over the assembled query. The constructor sets view, version and uid, and SetParam adds
 * further values or overwrites existing ones. Reading Uri URL-encodes every pair, hashes the
 * resulting text with MD5 and appends the hash as the last parameter.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography;
using System.Web;

namespace BelsaTra.License.BuyNow
{
    internal class BuyNowRequest
    {
        #region Members

        private string baseUrl;
        private Dictionary<string, string> urlParams = new Dictionary<string, string>();

        #endregion


        #region Properties

        public Uri Uri
        {
            get 
            {
                string url = baseUrl + "?";
                foreach (string key in urlParams.Keys)
                {
                    // Each pair ends with '&', so the checksum appended next needs no extra
                    // separator; the order in which the dictionary yields keys is the order the
                    // checksum covers.
                    url += HttpUtility.UrlEncode(key) + "=" + HttpUtility.UrlEncode(urlParams[key]) + "&";
                }
                // The hash covers the base URL, the '?' and all encoded pairs including the
                // trailing '&', but not the checksum parameter itself.
                url = url + "checksum=" + GetChecksum(url);
                return new Uri(url); 
            }
        }

        #endregion


        #region Constructors

        public BuyNowRequest(string baseUrl, TormeraView activeView, string appVersion, string userId)
        {
            this.baseUrl = baseUrl;
            // The enum's numeric value is sent, e.g. TormeraView.Mediaraptor becomes "3".
            this.SetParam("view", Convert.ToInt32(activeView));
            this.SetParam("version", appVersion);
            this.SetParam("uid", userId);
        }

        #endregion

        #region Methods

        public void SetParam(string key, object value)
        {
            // Index assignment overwrites an existing key, so a later call replaces a value the
            // constructor set.
            urlParams[key] = Convert.ToString(value);
        }

        private string GetChecksum(string url)
        {
            MD5 md5 = MD5.Create();
            byte[] hash = md5.ComputeHash(Encoding.Default.GetBytes(url));
            StringBuilder sb = new StringBuilder();
            // Each byte becomes two lowercase hex digits, so the 16-byte MD5 hash gives 32
            // characters.
            for (int i = 0; i < hash.Length; i++)
            {
                sb.Append(hash[i].ToString("x2"));
            }
            return sb.ToString();
        }

        #endregion
    }
}
