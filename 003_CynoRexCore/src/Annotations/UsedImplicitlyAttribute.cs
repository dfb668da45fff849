using System;

namespace CynoRex.Core.Annotations
{
    /// <summary>
    /// Marks a member that is used without a visible call, e.g. an On&lt;Property&gt;Changed
    /// method that PropertyChanged.Fody calls.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class UsedImplicitlyAttribute : Attribute { }
}
