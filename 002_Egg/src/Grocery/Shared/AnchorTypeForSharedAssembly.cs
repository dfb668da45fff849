/*
 * Exposes the assembly that contains this class, reached through the class's own type.
 */
using System.Reflection;

namespace Egg.Grocery.Shared
{
    public static class AnchorTypeForSharedAssembly
    {
        public static Assembly Assembly => typeof(AnchorTypeForSharedAssembly).Assembly;

    }
}
