using PropertyChanged;

namespace CynoRex.Core.Forms.ViewModels
{
    /// <summary>
    /// A searchable list shown whole.
    /// </summary>
    [DoNotNotify]
    public abstract class SearchableListVm<T> : PagedListVm<T>
    {
        protected override int PageSize => int.MaxValue;
    }
}
