/*
 * Builds the login, metropolitan-area and warehouse selection pages, and wires the taps that move
 * a user from login to the home page. After login the callback checks permissions, saves the user,
 * cookie, area and warehouse to preferences, and rebuilds the clients. It then either opens the
 * area selector, which leads on to the warehouse selector and then home, or resolves the single
 * permitted warehouse and its area itself. Each menu page gets an async resolver that fetches
 * items, sorts them by name and maps each to a MenuDto. Each item's tap command writes the choice
 * into app state and preferences before navigating, and later selectors read that state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Egg.Forms.Shared.DataModels;
using Egg.Forms.Shared.Extensions;
using Egg.Forms.Shared.Pages.Content;
using Egg.Forms.Shared.State;
using Egg.Forms.Shared.ViewModels;
using CynoRex.Core.Pages.Tabbed;
using CynoRex.Core.Requests;
using CynoRex.Core.State;
using Egg.Shared.Domain.Fulfillment;
using Microsoft.AppCenter.Crashes;
using Xamarin.Forms;

namespace CynoRex.Core.Pages.Factories
{
    public class LoginPageFactory
    {
        private readonly App _currentApp;

        public LoginPageFactory(App currentApp)
        {
            _currentApp = currentApp;
        }

        /// <summary>
        /// A new FarmRequests is built from App.Current on every read, so calls made after the
        /// re-initialization step use whatever client the state holds at that moment.
        /// </summary>
        private FarmRequests FarmRequests => new FarmRequests(App.Current.State.EggFarmClient, App.Current.ApiRequester);
        private MetropolitanAreaPageFactory MetropolitanAreaPageFactory => new MetropolitanAreaPageFactory(_currentApp);
        private HomePageFactory HomePageFactory => new HomePageFactory(_currentApp);

        /// <summary>
        /// Each read builds a fresh page and view model; the async lambda passed to LoginVm carries
        /// all the post-login routing.
        /// </summary>
        public LoginPage LoginPage
        {
            get
            {
                return new LoginPage(
                    new LoginVm(
                        null,
                        async () =>
                        {
                            // Permissions is read as a map from warehouse id to permission names.
                            // If no entry grants read access, loading is hidden, a toast is shown,
                            // and nothing is saved or navigated.
                            if (!_currentApp.State.CurrentUser.Permissions.Any(permGroup =>
                                permGroup.Value.Contains(DeviceState.WarehouseOpsAppReadAccess)))
                            {
                                UserDialogs.Instance.HideLoading();
                                UserDialogs.Instance.Toast("No Ops Permissions Found.", TimeSpan.FromSeconds(1));
                                return;
                            }
                        
                            // Area and warehouse may still hold earlier values when saved here;
                            // both are saved again once the single-warehouse branch resolves them.
                            _currentApp.Preferences.Save(BaseDeviceState.UserKey, _currentApp.State.CurrentUser);
                            _currentApp.Preferences.Save(BaseDeviceState.CookieKey, _currentApp.State.CookieJson);
                            _currentApp.Preferences.Save(DeviceState.MetropolitanAreaKey, _currentApp.State.MetropolitanArea);
                            _currentApp.Preferences.Save(DeviceState.WarehouseKey, _currentApp.State.Warehouse);

                            _currentApp.State.PerformCookieInitializationChecks();
                            _currentApp.State.ReInitializeEggFarmAndTransport();
                            
                            if (App.Current.State.CurrentUser is not null)
                            {
                                // The tracking data is fetched and stored on the App before the
                                // loading indicator is hidden.
                                var data = await FarmRequests.GetEmployeePerformanceTrackingData();
                                App.Current.SetEmployeePerformanceTrackingData(data);
                            }

                            UserDialogs.Instance.HideLoading();
                            
                            // Example: keys {GlobalPermissionsKey, 12} give multiPermissionUser
                            // and hasRootPermission true. If either key passes
                            // HasAtLeastOnePermissionForWarehouseId, the first branch opens the
                            // area selector.
                            bool multiPermissionUser = _currentApp.State.CurrentUser.Permissions.Keys.Count > 1;
                            bool hasRootPermission = _currentApp.State.CurrentUser.Permissions.Keys.Contains(DeviceState.GlobalPermissionsKey);
                            bool hasPermissionForRoot = _currentApp.State.HasAtLeastOnePermissionForWarehouseId(DeviceState.GlobalPermissionsKey);
                            bool hasPermissionForAnyWhId =
                                _currentApp.State.CurrentUser.Permissions.Keys.Any(whId =>
                                    _currentApp.State.HasAtLeastOnePermissionForWarehouseId(whId));

                            // The guard above ensures at least one key exists. A single key
                            // reaches the first branch only when it is the global key with a
                            // permission; otherwise it reaches the count-of-one branch. The final
                            // else is therefore reached only with several keys, none of which
                            // passes the per-warehouse check.
                            if ((hasRootPermission && hasPermissionForRoot) || (multiPermissionUser && hasPermissionForAnyWhId))
                            {
                                UserDialogs.Instance.Toast("Logged In", TimeSpan.FromSeconds(1));
                                await _currentApp.NavigateToAndMakeRoot(MetropolitanAreaPageFactory.MaSelectorPage);
                                return;
                            }
                            else if (_currentApp.State.CurrentUser.Permissions.Keys.Count == 1)
                            {
                                UserDialogs.Instance.Toast("Logged In", TimeSpan.FromSeconds(1));
                                // With exactly one key, FirstOrDefault yields that warehouse id.
                                // The area is then matched on the warehouse's MetropolitanAreaId,
                                // and First throws if no fetched area matches.
                                _currentApp.State.Warehouse = await FarmRequests.GetWarehouseById(
                                    _currentApp.State.CurrentUser.Permissions.Keys.FirstOrDefault());
                                _currentApp.State.MetropolitanArea =
                                    (await
                                            FarmRequests.GetAllMetropolitanAreas())
                                        .First(m => m.Id == _currentApp.State.Warehouse.MetropolitanAreaId);
                                _currentApp.Preferences.Save(DeviceState.MetropolitanAreaKey, _currentApp.State.MetropolitanArea);
                                _currentApp.Preferences.Save(DeviceState.WarehouseKey, _currentApp.State.Warehouse);
                            }
                            else
                            {
                                // The message lists every key with its permission names, joined as
                                // "key:name,name". It is reported to App Center and then rethrown,
                                // so no navigation happens.
                                var ex = new Exception(
                                    "Inconsistency with permissions. Permissions= " + string.Join(", ",
                                        _currentApp.State.CurrentUser.Permissions.Select(kvp =>
                                            $"{kvp.Key}:{string.Join(",", kvp.Value)}")));
                                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                                throw ex;
                            }

                            // Reached only from the single-key branch, because the first branch
                            // returns and the else throws.
                            UserDialogs.Instance.Toast("Logged In", TimeSpan.FromSeconds(1));
                            await _currentApp.NavigateToAndMakeRoot(HomePageFactory.HomePage);
                        }
                        , _currentApp.State.CurrentAppVersion
                    ));
            }
        }
    }

    /// <summary>
    /// Builds the area picker that sits between login and warehouse selection.
    /// </summary>
    public class MetropolitanAreaPageFactory
    {
        private readonly App _currentApp;

        public MetropolitanAreaPageFactory(App currentApp)
        {
            _currentApp = currentApp;
        }

        private FarmRequests FarmRequests => new FarmRequests(_currentApp.State.EggFarmClient, _currentApp.ApiRequester);
        private WarehousePageFactory WarehousePageFactory => new WarehousePageFactory(_currentApp);

        /// <summary>
        /// Every area is visible. Each tap command captures its own area object, so the tapped
        /// row's DTO is passed to SelectMetropolitanArea.
        /// </summary>
        private Func<Task<IEnumerable<MenuDto>>> OptionsResolver =>
            async () =>
                (await FarmRequests.GetAllMetropolitanAreas())
                .OrderBy(ma => ma.Name)
                .Select(ma => new MenuDto
                {
                    ShouldShow = true,
                    Name = ma.Name,
                    TapCommand = new Command(async () => await SelectMetropolitanArea(ma))
                });

        public MenuPage MaSelectorPage =>
            new MenuPage(
                new MenuVm(
                    OptionsResolver,
                    () => "Select Metropolitan Area"
                ));

        /// <summary>
        /// State is set before navigating because the warehouse resolver reads
        /// State.MetropolitanArea.Id when the next page loads its items.
        /// </summary>
        private async Task SelectMetropolitanArea(MetropolitanAreaDtoForWhOps metropolitanArea)
        {
            _currentApp.State.MetropolitanArea = metropolitanArea;
            _currentApp.Preferences.Save(DeviceState.MetropolitanAreaKey, metropolitanArea);

            UserDialogs.Instance.Toast($"Switched to {metropolitanArea.Name}",
                TimeSpan.FromSeconds(1));

            await _currentApp.NavigateTo(WarehousePageFactory.WhSelectorPage);
        }
    }

    public class WarehousePageFactory
    {
        private readonly App _currentApp;
        
        /// <summary>
        /// Fixed table keyed by metropolitan area id; in every entry MetropolitanAreaId equals its
        /// key. The entry for the selected area is added to the warehouse list after filtering.
        /// </summary>
        private readonly Dictionary<int, WarehouseDtoForWhOps> SortingHubsByMaId = new Dictionary<int, WarehouseDtoForWhOps>
        {
            {1, new WarehouseDtoForWhOps {Id=201, Name = "Sorting Hub Dhaka", MetropolitanAreaId = 1}},
            {2, new WarehouseDtoForWhOps {Id=202, Name = "Sorting Hub Chattogram",MetropolitanAreaId = 2}},
            {3, new WarehouseDtoForWhOps {Id=203, Name = "Sorting Hub Jashore", MetropolitanAreaId = 3}},
            {4, new WarehouseDtoForWhOps {Id=204, Name = "Sorting Hub Khulna", MetropolitanAreaId = 4}},
            {5, new WarehouseDtoForWhOps {Id=205, Name = "Sorting Hub Sylhet", MetropolitanAreaId = 5}},
            {6, new WarehouseDtoForWhOps {Id=206, Name = "Sorting Hub Rajshahi", MetropolitanAreaId = 6}},
            {7, new WarehouseDtoForWhOps {Id=207, Name = "Sorting Hub Gazipur", MetropolitanAreaId = 7}},
            {8, new WarehouseDtoForWhOps {Id=208, Name = "Sorting Hub Mymensingh", MetropolitanAreaId = 8}}
        };

        public WarehousePageFactory(App currentApp)
        {
            _currentApp = currentApp;
        }

        private FarmRequests FarmRequests => new FarmRequests(_currentApp.State.EggFarmClient, _currentApp.ApiRequester);
        private HomePageFactory HomePageFactory => new HomePageFactory(_currentApp);

        private Func<Task<IEnumerable<MenuDto>>> WhOptionsResolver =>
            async () =>
            {
                // Throws if no area has been selected, since MetropolitanArea.Id is dereferenced.
                var warehouses = await FarmRequests.GetAllWarehousesInMetropolitanArea(_currentApp.State.MetropolitanArea.Id);
                
                var isSortingHubFound = SortingHubsByMaId.TryGetValue(_currentApp.State.MetropolitanArea.Id, out var sortingHubWithMaid);

                // Only warehouses the user has permission for are kept, sorted by name.
                warehouses = warehouses
                    .Where(w => _currentApp.State.HasWarehousePermission(w.Id))
                    .OrderBy(w => w.Name)
                    .ToList();

                // The hub is concatenated after the permission filter and sort, so it is listed
                // last and is not permission-checked. Example: area 3 yields the sorted permitted
                // warehouses followed by id 203.
                if (isSortingHubFound)
                {
                    warehouses = warehouses.Concat(new[] { sortingHubWithMaid }).ToList();
                }
                
                // Transit warehouses are still built into the list but marked not to show.
                var menuDtos = warehouses.Select(w => new MenuDto
                    {
                        ShouldShow = w.Type != WarehouseType.Transit,
                        Name = w.Name,
                        TapCommand = new Command(async () => await SelectWarehouse(w))
                    })
                    .ToList();
                return menuDtos;
            };

        public MenuPage WhSelectorPage =>
            new MenuPage(
                new MenuVm(
                    WhOptionsResolver,
                    () => "Select Warehouse"
                ));

        /// <summary>
        /// The warehouse is saved to state and preferences before home opens, so pages built from
        /// home see the current warehouse.
        /// </summary>
        private async Task SelectWarehouse(WarehouseDtoForWhOps warehouse)
        {
            _currentApp.State.Warehouse = warehouse;
            _currentApp.Preferences.Save(DeviceState.WarehouseKey, warehouse);
            UserDialogs.Instance.Toast($"Switched to {warehouse.Name}", TimeSpan.FromSeconds(1));
            await _currentApp.NavigateTo(HomePageFactory.HomePage);
        }

        /// <summary>
        /// Depends on State.Warehouse being set; lists the import warehouses linked to the current
        /// warehouse.
        /// </summary>
        private Func<Task<IEnumerable<MenuDto>>> ImportWhResolver =>
            async () =>
                (await FarmRequests.GetImportWarehousesForExportWarehouse(_currentApp.State.Warehouse.Id))
                .OrderBy(wh => wh.Name)
                .Select(wh => new MenuDto
                {
                    ShouldShow = true,
                    Name = wh.Name,
                    TapCommand = new Command(async () => await SelectImportWarehouse(wh))
                }).ToList();

        public MenuPage ExportToWhSelectorPage =>
            new MenuPage(
                new MenuVm(
                    ImportWhResolver,
                    () => "Export To"
                ));

        /// <summary>
        /// The chosen import warehouse and the current warehouse together open the export picking
        /// tabs.
        /// </summary>
        private async Task SelectImportWarehouse(WarehouseDtoForWhOps importWarehouse)
        {
            await _currentApp.NavigateTo(new ExportPickingTabbedPage(importWarehouse, _currentApp.State.Warehouse));
        }

        /// <summary>
        /// Same list as ImportWhResolver, but each tap reads State.Warehouse when tapped rather
        /// than when the list was built, and opens an ExportDispatch ops page.
        /// </summary>
        private Func<Task<IEnumerable<MenuDto>>> ImportDispatchWhResolver =>
            async () =>
                (await FarmRequests.GetImportWarehousesForExportWarehouse(_currentApp.State.Warehouse.Id))
                .OrderBy(wh => wh.Name)
                .Select(wh => new MenuDto
                {
                    ShouldShow = true,
                    Name = wh.Name,
                    TapCommand = new Command(async () => await SelectImportDispatchWarehouse(_currentApp.State.Warehouse, wh))
                }).ToList();

        public MenuPage ExportDispatchToWhSelectorPage =>
            new MenuPage(
                new MenuVm(
                    ImportDispatchWhResolver,
                    () => "Export Dispatch To"
                ));

        private async Task SelectImportDispatchWarehouse(WarehouseDtoForWhOps exportWarehouse, WarehouseDtoForWhOps importWarehouse)
        {
            await _currentApp.NavigateTo(new ProductOpsPage(exportWarehouse, WarehouseOpsType.ExportDispatch, importWarehouse:importWarehouse));
        }

        /// <summary>
        /// Recall and recycle resolvers call the same recipient-warehouse request; they differ only
        /// in the ops type their tap passes to ProductOpsPage.
        /// </summary>
        private Func<Task<IEnumerable<MenuDto>>> RecallTransitSourceWhResolver =>
        async () =>
            (await FarmRequests.GetRecipientWarehousesForNonPerishableSourcingWarehouse(_currentApp.State.Warehouse.Id))
            .OrderBy(w => w.Name)
            .Select(w => new MenuDto
            {
                ShouldShow = true,
                Name = w.Name,
                TapCommand = new Command(async () => await SelectFromRecallTransitWarehouse(w))
            })
            .ToList();

        public MenuPage RecallTransitSourceWhSelectorPage =>
            new MenuPage(
                new MenuVm(
                    RecallTransitSourceWhResolver,
                    () => "Select Warehouse"
                ));

        private async Task SelectFromRecallTransitWarehouse(WarehouseDtoForWhOps fromRecallTransitWarehouse)
        {
            // The tapped recipient warehouse, not the current one, becomes the warehouse of the
            // ops page.
            await _currentApp.NavigateTo(new ProductOpsPage(fromRecallTransitWarehouse, WarehouseOpsType.ManageRecallTransit));
        }

        private Func<Task<IEnumerable<MenuDto>>> RecycleTransitSourceWhResolver =>
        async () =>
            (await FarmRequests.GetRecipientWarehousesForNonPerishableSourcingWarehouse(_currentApp.State.Warehouse.Id))
            .OrderBy(w => w.Name)
            .Select(w => new MenuDto
            {
                ShouldShow = true,
                Name = w.Name,
                TapCommand = new Command(async () => await SelectFromRecycleTransitWarehouse(w))
            })
            .ToList();

        public MenuPage RecycleTransitSourceWhSelectorPage =>
            new MenuPage(
                new MenuVm(
                    RecycleTransitSourceWhResolver,
                    () => "Select Warehouse"
                ));

        private async Task SelectFromRecycleTransitWarehouse(WarehouseDtoForWhOps fromRecycleTransitWarehouse)
        {
            await _currentApp.NavigateTo(new ProductOpsPage(fromRecycleTransitWarehouse, WarehouseOpsType.ManageRecycleTransit));
        }
        
        /// <summary>
        /// Reuses WhOptionsResolver, so it shows the same permitted warehouses plus the sorting
        /// hub, and a tap also goes through SelectWarehouse to home. The back callback clears both
        /// page-mode flags on the App.
        /// </summary>
        public MenuPage SortHubReceivePage => 
            new MenuPage(
            new MenuVm(
                WhOptionsResolver,
                () => "Select Warehouse"
            ), toolbarItems:HomePageFactory.ToolbarItems,
            backButtonPressedCallback: () =>
            {
                _currentApp.IsNonTabbedPage = false;
                _currentApp.IsTabbedProductOpsPage = false;
            });
        
    }
}
