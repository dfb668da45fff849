using System;

namespace Egg.Forms.Shared.Net
{
    /// <summary>
    /// A cookie as it is saved in the device state's CookieJson.
    /// </summary>
    public class CookieState
    {
        public string Domain { get; set; }
        public DateTime Expires { get; set; }
        public bool HttpOnly { get; set; }
        public string Name { get; set; }
        public string Path { get; set; }
        public bool Secure { get; set; }
        public string Value { get; set; }
    }
}
