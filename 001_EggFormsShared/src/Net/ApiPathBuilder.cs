/*
 * Builds an API path with a query string. WithQueryParameter records key and value pairs in call
 * order and returns the same builder for chaining, and ToString form-URL-encodes them after the
 * base path.
 */
using System.Collections.Generic;
using System.Net.Http;

namespace Egg.Forms.Shared.Net
{
    public class ApiPathBuilder
    {
        private readonly string _apiBasePath;
        private readonly List<KeyValuePair<string, string>> _params;

        public ApiPathBuilder(string apiBasePath)
        {
            _apiBasePath = apiBasePath;
            _params = new List<KeyValuePair<string, string>>();
        }

        public ApiPathBuilder WithQueryParameter(string key, object value)
        {
            // A null value becomes an empty value, so the key still appears in the query.
            _params.Add(new KeyValuePair<string, string>(key, value == null ? "" : value.ToString()));
            return this;
        }

        public override string ToString()
        {
            using (var content = new FormUrlEncodedContent(_params))
                return _apiBasePath + "?" + content.ReadAsStringAsync().Result;
        }
    }
}
