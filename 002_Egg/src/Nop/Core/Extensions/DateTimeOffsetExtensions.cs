using System;

namespace Nop.Core.Extensions
{
    public static class DateTimeOffsetExtensions
    {
        private static readonly TimeSpan BdtOffset = TimeSpan.FromHours(6);

        /// <summary>
        /// The same moment in Bangladesh time (UTC+6).
        /// </summary>
        public static DateTimeOffset ToBdt(this DateTimeOffset dateTimeOffset) => dateTimeOffset.ToOffset(BdtOffset);
    }
}
