/*
 * Keeps a tote and one of its items for a page titled with the tote's tag, and binds the XAML to
 * the page itself.
 */
using Acr.UserDialogs;
using CynoRex.Core.Forms;
using CynoRex.Core.Repositories;
using Egg.Shared.Domain;
using Xamarin.Forms;

namespace CynoRex.Core.Pages.Content
{
    public partial class RemoveAssignmentsFromToteItemPage
    {
        private readonly TotesDtoForWhOps _tote;
        private readonly ToteItemDtoForWhOps _item;
        private readonly IAssignmentRepo _assignmentRepo;

        public RemoveAssignmentsFromToteItemPage(
            TotesDtoForWhOps tote,
            ToteItemDtoForWhOps item
        )
        {
            _tote = tote;
            _item = item;
            
            // Looked up through the DependencyService, so an IAssignmentRepo must be registered
            // before this page is built.
            _assignmentRepo = DependencyService.Get<IAssignmentRepo>();

            Title = $"Tote: {tote.Tag}";
            // Binding to the page exposes its own members to the XAML, and it is set before
            // InitializeComponent.
            BindingContext = this;
            
            InitializeComponent();
        }
    }
}
