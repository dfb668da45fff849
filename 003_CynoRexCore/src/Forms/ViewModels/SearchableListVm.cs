namespace CynoRex.Core.Forms.ViewModels
{
    /// <summary>
    /// A searchable list shown whole.
    /// </summary>
    public abstract class SearchableListVm<T> : PagedListVm<T>
    {
        protected override int PageSize => int.MaxValue;
    }
}
