using System;

namespace Egg.Wire.Extensions
{
    public static class ObjectExtensions
    {
        /// <summary>
        /// Hands a value on to a function, so a calculation reads left to right:
        /// list.FindIndex(...).Pipe(i => i > 0 ? i : 0).
        /// </summary>
        public static TResult Pipe<T, TResult>(this T value, Func<T, TResult> function) => function(value);
    }
}
