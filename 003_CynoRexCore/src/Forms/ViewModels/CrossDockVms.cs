/*
 * View models for the cross-dock screens, walked in order: the vendors or warehouses one warehouse
 * cross-docks with for one action, then a vendor's cross-docked entities, then the products of one
 * entity or of one sending and recipient warehouse pair. Each list fetches its rows through
 * FarmRequests in Load, gives SearchableText as the text a search matches, and builds its bound
 * collection in ShowPage. Picking a row clears the selection and pushes the next page, carrying
 * the warehouses, the action and the entity type forward so every deeper query keeps the same
 * context. The product list ends the chain: it fetches one product's things and opens the report
 * page for them.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using CynoRex.Core.Annotations;
using CynoRex.Core.Pages;
using CynoRex.Core.Pages.Content;
using Egg.Forms.Shared.Extensions;
using Egg.Shared.Domain.Fulfillment;
using Egg.Wire.Domain.Fulfillment;
using PropertyChanged;
using Xamarin.Forms;

namespace CynoRex.Core.Forms.ViewModels
{
    /// <summary>
    /// Vendors with orders cross-docked at this warehouse, grouped by their first letter.
    /// </summary>
    [AddINotifyPropertyChangedInterface]
    public class CrossDockVendorVm : SearchableListVm<VendorDto>
    {
        /// <summary>
        /// The warehouse the user works at; it is passed as both the cross-docked-at and the
        /// sourcing warehouse when a vendor is opened.
        /// </summary>
        private readonly WarehouseDtoForWhOps _warehouse;
        private readonly CrossDockAction _crossDockAction;

        public CrossDockVendorVm(WarehouseDtoForWhOps warehouse, CrossDockAction crossDockAction)
        {
            _warehouse = warehouse;
            _crossDockAction = crossDockAction;
        }

        /// <summary>
        /// ShowPage assigns a new collection instead of changing this one in place, so the woven
        /// property-changed notice is what refreshes the bound list.
        /// </summary>
        public ObservableCollection<ObservableGrouping<string, VendorDto>> FilteredVendorDtos { get; set; } = new();
        public VendorDto SelectedItem { get; set; }

        protected override async Task<IEnumerable<VendorDto>> Load() =>
            await FarmRequests.GetCrossDockVendors(_warehouse.Id, _crossDockAction);

        protected override string SearchableText(VendorDto item) => item.Name;

        /// <summary>
        /// The key upper-cases the first character, so after sorting names such as "Acme", "apex",
        /// "Bolt", "Acme" and "apex" share group A and "Bolt" forms group B. Every vendor name must
        /// have at least one character, or Substring(0, 1) throws.
        /// </summary>
        protected override void ShowPage(List<VendorDto> items) =>
            FilteredVendorDtos = items.OrderBy(v => v.Name).ObservableCollectionFromGroupBy(v => v.Name.Substring(0, 1).ToUpper());

        /// <summary>
        /// PropertyChanged weaving calls this after SelectedItem changes. Setting SelectedItem back
        /// to null calls it again, and the null check ends that second call at once.
        /// </summary>
        [UsedImplicitly]
        private async void OnSelectedItemChanged()
        {
            var vendor = SelectedItem;
            if (vendor == null)
                return;
            // The selection is cleared before the awaited navigation, so no highlight lingers and
            // tapping the same vendor again still counts as a change.
            SelectedItem = null;
            await App.Current.NavigateTo(new CrossDockedEntitiesPage(_warehouse, _warehouse, vendor, _crossDockAction));
        }
    }

    /// <summary>
    /// The warehouses this warehouse cross-docks things of one kind (rebalance or return items)
    /// with: those it sends to when dispatching, those it receives from when receiving.
    /// </summary>
    [AddINotifyPropertyChangedInterface]
    public abstract class CrossDockWarehouseVm : SearchableListVm<CrossDockWarehouseDto>
    {
        private readonly WarehouseDtoForWhOps _warehouse;
        private readonly CrossDockAction _crossDockAction;
        /// <summary>
        /// Fixed by the subclass and passed unchanged to both the warehouse query and the items
        /// page.
        /// </summary>
        private readonly CrossDockEntityType _entityType;

        /// <summary>
        /// Protected, so the entity type always comes from one of the two subclasses below.
        /// </summary>
        protected CrossDockWarehouseVm(WarehouseDtoForWhOps warehouse, CrossDockAction crossDockAction, CrossDockEntityType entityType)
        {
            _warehouse = warehouse;
            _crossDockAction = crossDockAction;
            _entityType = entityType;
        }

        public ObservableCollection<CrossDockWarehouseDto> FilteredWarehouseDtos { get; set; } = new();
        public CrossDockWarehouseDto SelectedItem { get; set; }

        protected override async Task<IEnumerable<CrossDockWarehouseDto>> Load() =>
            await FarmRequests.GetCrossDockWarehouses(_warehouse.Id, _crossDockAction, _entityType);

        protected override string SearchableText(CrossDockWarehouseDto item) => item.Warehouse.Name;

        /// <summary>
        /// Sorted by warehouse name and shown flat, without grouping.
        /// </summary>
        protected override void ShowPage(List<CrossDockWarehouseDto> items) =>
            FilteredWarehouseDtos = new ObservableCollection<CrossDockWarehouseDto>(items.OrderBy(w => w.Warehouse.Name));

        [UsedImplicitly]
        private async void OnSelectedItemChanged()
        {
            // The ?. makes a row without a warehouse behave like no selection.
            var other = SelectedItem?.Warehouse;
            if (other == null)
                return;
            SelectedItem = null;
            // Sets the direction. When dispatching, this warehouse sends to the picked one; for
            // any other action the picked one sends to this one. For example, Dispatch at A with B
            // picked gives (A, B), and receiving at A with B picked gives (B, A).
            var (sending, recipient) = _crossDockAction == CrossDockAction.Dispatch ? (_warehouse, other) : (other, _warehouse);
            // CrossDockedEntityItemsVm reads this pair back in WarehouseId and OtherWarehouseId to
            // rebuild which side the user is on.
            await App.Current.NavigateTo(new CrossDockedEntityItemsPage(sending, recipient, _crossDockAction, _entityType));
        }
    }

    /// <summary>
    /// Fixes the entity type to Rebalance; the action still comes from the caller.
    /// </summary>
    public class CrossDockWarehouseForRebalanceVm : CrossDockWarehouseVm
    {
        public CrossDockWarehouseForRebalanceVm(WarehouseDtoForWhOps warehouse, CrossDockAction crossDockAction)
            : base(warehouse, crossDockAction, CrossDockEntityType.Rebalance)
        {
        }
    }

    /// <summary>
    /// Fixes the entity type to ReturnItems; the action still comes from the caller.
    /// </summary>
    public class CrossDockWarehouseForReturnItemsVm : CrossDockWarehouseVm
    {
        public CrossDockWarehouseForReturnItemsVm(WarehouseDtoForWhOps warehouse, CrossDockAction crossDockAction)
            : base(warehouse, crossDockAction, CrossDockEntityType.ReturnItems)
        {
        }
    }

    /// <summary>
    /// A vendor's orders cross-docked at a warehouse, grouped by who works on them.
    /// </summary>
    [AddINotifyPropertyChangedInterface]
    public class CrossDockedEntitiesVm : SearchableListVm<CrossDockedItemDto>
    {
        private readonly WarehouseDtoForWhOps _crossDockedAtWarehouse;
        /// <summary>
        /// CrossDockVendorVm passes the same warehouse here as for _crossDockedAtWarehouse.
        /// </summary>
        private readonly WarehouseDtoForWhOps _sourcingWarehouse;
        private readonly VendorDto _vendor;
        private readonly CrossDockAction _crossDockAction;

        public CrossDockedEntitiesVm(WarehouseDtoForWhOps crossDockedAtWarehouse, WarehouseDtoForWhOps sourcingWarehouse,
            VendorDto vendor, CrossDockAction crossDockAction)
        {
            _crossDockedAtWarehouse = crossDockedAtWarehouse;
            _sourcingWarehouse = sourcingWarehouse;
            _vendor = vendor;
            _crossDockAction = crossDockAction;
        }

        public ObservableCollection<ObservableGrouping<string, CrossDockedItemDto>> FilteredCrossDockedItemDtos { get; set; } = new();
        public CrossDockedItemDto SelectedItem { get; set; }

        protected override async Task<IEnumerable<CrossDockedItemDto>> Load() =>
            await FarmRequests.GetCrossDockedEntities(_crossDockedAtWarehouse.Id, _sourcingWarehouse.Id, _vendor.VendorId, _crossDockAction);

        /// <summary>
        /// A search matches either the entity id or the assigned employee's name, because both are
        /// joined into one string.
        /// </summary>
        protected override string SearchableText(CrossDockedItemDto item) =>
            $"{item.CrossDockEntity.EntityId} {item.AssignedEmployeeName}";

        /// <summary>
        /// Rows with no assigned employee share one "Not Assigned" group instead of a null key.
        /// Nothing is sorted here, so the groups keep whatever order the grouping extension gives.
        /// </summary>
        protected override void ShowPage(List<CrossDockedItemDto> items) =>
            FilteredCrossDockedItemDtos = items.ObservableCollectionFromGroupBy(i => i.AssignedEmployeeName ?? "Not Assigned");

        [UsedImplicitly]
        private async void OnSelectedItemChanged()
        {
            var entity = SelectedItem;
            if (entity == null)
                return;
            SelectedItem = null;
            // Only the entity is passed; the items page reads the entity type, the action and the
            // warehouse from it.
            await App.Current.NavigateTo(new CrossDockedEntityItemsPage(entity));
        }
    }

    /// <summary>
    /// The products of one cross-docked entity, or of what one warehouse cross-docks for another;
    /// a product opens its things with the cross-dock action for the direction.
    /// </summary>
    [AddINotifyPropertyChangedInterface]
    public class CrossDockedEntityItemsVm : SearchableListVm<CrossDockedProductDto>
    {
        /// <summary>
        /// Set only by the entity constructor. When it is null, the two warehouses below are set
        /// instead, and WarehouseId and OtherWarehouseId choose between the two modes by this null
        /// check.
        /// </summary>
        private readonly CrossDockedItemDto _crossDockedItem;
        private readonly WarehouseDtoForWhOps _sendingWarehouse;
        private readonly WarehouseDtoForWhOps _recipientWarehouse;
        private readonly CrossDockEntityType _entityType;
        private readonly CrossDockAction _crossDockAction;

        public CrossDockedEntityItemsVm(CrossDockedItemDto crossDockedItem)
        {
            _crossDockedItem = crossDockedItem;
            _entityType = crossDockedItem.CrossDockEntity.EntityType;
            _crossDockAction = crossDockedItem.CrossDockAction;
        }

        public CrossDockedEntityItemsVm(WarehouseDtoForWhOps sendingWarehouse, WarehouseDtoForWhOps recipientWarehouse,
            CrossDockEntityType entityType, CrossDockAction crossDockAction)
        {
            _sendingWarehouse = sendingWarehouse;
            _recipientWarehouse = recipientWarehouse;
            _entityType = entityType;
            _crossDockAction = crossDockAction;
        }

        public ObservableCollection<CrossDockedProductDto> FilteredProductVariants { get; set; } = new();
        public CrossDockedProductDto SelectedItem { get; set; }

        /// <summary>
        /// In entity mode this is the entity's cross-docked-at warehouse. Otherwise it is the
        /// sending side when dispatching and the recipient side for any other action, which is the
        /// user's own warehouse under CrossDockWarehouseVm's pairing. For example, dispatching A to
        /// B gives A, and receiving B into A also gives A.
        /// </summary>
        private int WarehouseId => _crossDockedItem?.CrossDockedAtWarehouseId ??
                                   (_crossDockAction == CrossDockAction.Dispatch ? _sendingWarehouse.Id : _recipientWarehouse.Id);

        /// <summary>
        /// Null in entity mode, where the entity id narrows the query instead. In warehouse mode it
        /// is the far side of the pair, so dispatching A to B gives B.
        /// </summary>
        private int? OtherWarehouseId => _crossDockedItem == null
            ? (_crossDockAction == CrossDockAction.Dispatch ? _recipientWarehouse.Id : _sendingWarehouse.Id)
            : (int?) null;

        /// <summary>
        /// The entity mode sends an entity id and no other warehouse, and the warehouse mode sends
        /// the reverse; both share WarehouseId, the entity type and the action.
        /// </summary>
        protected override async Task<IEnumerable<CrossDockedProductDto>> Load() =>
            await FarmRequests.GetCrossDockedProducts(WarehouseId, _entityType, _crossDockAction,
                _crossDockedItem?.CrossDockEntity.EntityId, OtherWarehouseId);

        protected override string SearchableText(CrossDockedProductDto item) =>
            $"{item.ProductVariant.Name} {item.ProductVariant.ProductVariantId}";

        protected override void ShowPage(List<CrossDockedProductDto> items) =>
            FilteredProductVariants = new ObservableCollection<CrossDockedProductDto>(items);

        /// <summary>The page hands its row selections here.</summary>
        [SuppressPropertyChangedWarnings]
        public async Task OnSelectedItemChanged(SelectedItemChangedEventArgs e)
        {
            // The page passes its event arguments here directly; a cleared selection or a row that
            // is not a product is ignored.
            if (e.SelectedItem is not CrossDockedProductDto item)
                return;
            // Same query context as Load, narrowed to the tapped product variant.
            var things = await FarmRequests.GetCrossDockedThings(WarehouseId, _entityType, _crossDockAction,
                _crossDockedItem?.CrossDockEntity.EntityId, OtherWarehouseId, item.ProductVariant.ProductVariantId);
            // A null reply leaves the user on the list; otherwise the report opens with the full
            // count of things fetched.
            if (things != null)
                await App.Current.NavigateTo(new ReportThingsActionPage(App.Current.State.Warehouse, things, things.Things.Count));
        }
    }
}
