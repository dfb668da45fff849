/*
 * A WebException with the fixed message "API timed out" that records the allowed duration in
 * Timeout and can wrap an inner exception.
 */
using System;
using System.Net;

namespace Egg.Forms.Shared.Net
{
    public class ApiTimeoutException : WebException
    {
        public TimeSpan Timeout { get; private set; }

        public ApiTimeoutException(TimeSpan timeout) : this(timeout,null)
        {
            
        }

        public ApiTimeoutException(TimeSpan timeout, Exception e) : base("API timed out", e)
        {
            Timeout = timeout;
        }
    }
}
