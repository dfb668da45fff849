/*
 * Saves a set of cookies as a JSON array of CookieState records and rebuilds a CookieContainer
 * from it. Serialize keeps one cookie per name, the one that expires latest, and orders the result
 * by name. The deserializers never throw: unusable input gives an empty list or an empty
 * container.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Newtonsoft.Json;

namespace Egg.Forms.Shared.Net
{
    public static class CookieContainerExtensions
    {
        public static string Serialize(this CookieContainer container, Uri forUri)
        {
            return container.GetCookies(forUri).Cast<Cookie>().Serialize();
        }

        public static string Serialize(this IEnumerable<Cookie> cookies)
        {
            // Grouping is by name only, so two cookies named sid from different domains collapse
            // into one. If one expires in an hour and the other in a day, only the one-day cookie
            // remains.
            var csList = cookies.GroupBy(c => c.Name)
                .Select(g => g.OrderByDescending(c => c.Expires).First())
                .OrderBy(c => c.Name)
                .Select(c => new CookieState
                {
                    Domain = c.Domain,
                    Expires = c.Expires,
                    HttpOnly = c.HttpOnly,
                    Name = c.Name,
                    Path = c.Path,
                    Secure = c.Secure,
                    Value = c.Value,
                });
            return JsonConvert.SerializeObject(csList);
        }

        public static IEnumerable<Cookie> Deserialize(string json)
        {
            try
            {
                // Null or malformed JSON is caught here. The Select is lazy, though, so a Cookie
                // constructor error appears later, while the caller enumerates.
                return JsonConvert.DeserializeObject<List<CookieState>>(json)
                    .Select(c =>
                        new Cookie(c.Name, c.Value, c.Path, c.Domain)
                        {
                            HttpOnly = c.HttpOnly,
                            Secure = c.Secure,
                            Expires = c.Expires,
                        });
            }
            catch (Exception)
            {
                return new List<Cookie>();
            }
        }

        public static CookieContainer Deserialize(this string json, Uri forUri)
        {
            // Created outside the try, so a container is returned even when everything fails.
            var container = NewWithDefaultSettings();
            try
            {
                var cookies = Deserialize(json);
                // A constructor error raised during this enumeration reaches the outer catch and
                // stops the loop; cookies already added are kept.
                foreach (var c in cookies)
                {
                    try
                    {
                        container.Add(forUri, c);
                    }
                    catch (CookieException)
                    { }
                }
            }
            catch (Exception)
            { }
            return container;
        }

        public static CookieContainer NewWithDefaultSettings()
        {
            // Allows up to 16384 bytes per cookie and 100 cookies per domain.
            return new CookieContainer
            {
                MaxCookieSize = 16384,
                PerDomainCapacity = 100
            };
        }
    }
}
