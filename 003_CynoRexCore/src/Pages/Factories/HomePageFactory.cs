/*
 * Builds the app's home menu: a MenuPage whose view model gets its tile list and title through
 * callbacks, a toolbar, and an action that clears two navigation flags on the App. Every public
 * property builds new objects from the current App state on each read, so permissions and the
 * selected warehouse are never cached here. Options returns a fixed, ordered list of tiles. Each
 * tile carries a ShouldShow flag taken from a permission in the app state, and a command that
 * either navigates to a page for the selected warehouse or sets up the shared QR code scanner and
 * starts it. Some tiles set App navigation flags before they navigate, and the HomePage action
 * resets those flags.
 */
using System;
using System.Collections.Generic;
using Acr.UserDialogs;
using Egg.Forms.Shared.DataModels;
using CynoRex.Core.Pages.Content;
using Egg.Forms.Shared.Pages.Content;
using Egg.Forms.Shared.ViewModels;
using CynoRex.Core.Pages.Tabbed;
using CynoRex.Core.State;
using Egg.Shared.Domain.Fulfillment;
using Egg.Wire.Domain.Fulfillment;
using Xamarin.Forms;
using WarehouseDtoForWhOps = Egg.Shared.Domain.Fulfillment.WarehouseDtoForWhOps;
using WarehouseType = Egg.Shared.Domain.Fulfillment.WarehouseType;

namespace CynoRex.Core.Pages.Factories
{
    /// <summary>
    /// Holds no state of its own besides the App reference, so any number of instances built from
    /// the same App produce the same menus.
    /// </summary>
    public class HomePageFactory
    {
        /// <summary>
        /// The App that supplies permissions, the selected warehouse, navigation, the QR scanner
        /// and the navigation flags. It is set once in the constructor and read by every member.
        /// </summary>
        private readonly App _currentApp;

        /// <summary>
        /// Builds a new factory on every access, so nothing is carried between toolbar taps.
        /// </summary>
        private MetropolitanAreaPageFactory MetropolitanAreaPageFactory => new MetropolitanAreaPageFactory(_currentApp);

        /// <summary>
        /// Also built fresh on each access. The Export Picking, Export Dispatch, Recall Transit and
        /// Recycle Transit tiles each take their selector page from it when tapped.
        /// </summary>
        private WarehousePageFactory WarehousePageFactory => new WarehousePageFactory(_currentApp);

        /// <summary>
        /// Only stores the App. Nothing is read from its state until a property is accessed.
        /// </summary>
        public HomePageFactory(App currentApp)
        {
            _currentApp = currentApp;
        }

        /// <summary>
        /// Read from state on every access. Because tile commands call this inside their lambdas, a
        /// tap uses whichever warehouse is selected at tap time, not when the menu was built. It
        /// may be null when no warehouse is chosen, which the title callback below handles.
        /// </summary>
        private WarehouseDtoForWhOps Warehouse => _currentApp.State.Warehouse;

        /// <summary>
        /// Each read creates a new page. The view model gets lambdas rather than values, so Options
        /// and the title are evaluated whenever MenuVm invokes them. With no warehouse, the title
        /// falls back to the fixed "No Warehouse Selected" text.
        /// </summary>
        public MenuPage HomePage =>
            new MenuPage(
                new MenuVm(
                    () => Options,
                    () => Warehouse?.Name ?? "No Warehouse Selected"),
                ToolbarItems,
                () =>
                {
                    // Resets both flags to false. Market Purchase sets IsTabbedProductOpsPage to
                    // true, and Returns and 15 Min Ops set IsNonTabbedPage to true, before they
                    // navigate; this action is how those flags return to false.
                    _currentApp.IsNonTabbedPage = false;
                    _currentApp.IsTabbedProductOpsPage = false;
                });

        /// <summary>
        /// Rebuilt on every read, so the Metropolitan Area item follows the user's current
        /// permissions.
        /// </summary>
        public IList<ToolbarItem> ToolbarItems
        {
            get
            {
                // The first item only shows the app version text. It has no command or icon.
                var toolbarItems = new List<ToolbarItem>()
                {
                    new ToolbarItem() { Text = _currentApp.State.CurrentAppVersion }
                };

                // A user counts as a super user when their permissions hold the global key, or
                // when they hold more than one key of any kind. For example, keys {A, B} give
                // true, and a single non-global key {A} gives false. An empty permission map also
                // gives false.
                var isSuperUser = _currentApp.State.CurrentUser.Permissions.ContainsKey(DeviceState.GlobalPermissionsKey) ||
                                  _currentApp.State.CurrentUser.Permissions.Keys.Count > 1;

                // Only super users get the Metropolitan Area item, placed between the version item
                // and Logout.
                if (isSuperUser)
                {
                    toolbarItems.Add(new ToolbarItem
                    {
                        Text = "Metropolitan Area", IconImageSource = "Metropolitan.png",
                        Command = new Command(async () =>
                        {
                            // The selector page comes from a MetropolitanAreaPageFactory created
                            // for this tap.
                            await _currentApp.NavigateTo(MetropolitanAreaPageFactory.MaSelectorPage);
                        })
                    });
                }

                // Logout is added for every user and is always the last toolbar item.
                toolbarItems.Add(new ToolbarItem
                {
                    Text = "Logout", IconImageSource = "Logout_100.png",
                    Command = new Command(async () =>
                    {
                        // Logout runs only when ConfirmAsync returns true, that is, when the user
                        // picks the "Logout" button. Any other answer leaves the session
                        // untouched.
                        if (await UserDialogs.Instance.ConfirmAsync(
                            message: "Are you sure you want to logout?",
                            title: "Confirm Logout",
                            okText: "Logout",
                            cancelText: null))
                        {
                            await _currentApp.Logout(removeHistory: false);
                        }
                    })
                });

                // The resulting order is version, optional Metropolitan Area, then Logout.
                return toolbarItems;
            }
        }

        /// <summary>
        /// A new list is built on each read, holding every tile whether or not it is visible.
        /// ShouldShow is computed from permissions at build time, while each command reads
        /// Warehouse only when tapped. Some permissions gate more than one tile: CanPickOrderItems
        /// gates Order Picking, Clean Up Basket and 15 Min Picking. Product Shelving opens
        /// ProductShelvingPotPage for Pot warehouses and ProductOpsPage otherwise. Complaint Audit
        /// is hidden for Pot warehouses; with no warehouse selected, Warehouse?.Type is null, which
        /// is not Pot, so the tile then depends only on CanPerformStockAudit.
        /// </summary>
        public IList<MenuDto> Options => new List<MenuDto>()
        {
            new MenuDto()
            {
                // Opens the shipment page with fifteenMinuteShipmentsOnly false. The 15 Min
                // Picking tile opens the same page and operation type with true.
                ShouldShow = _currentApp.State.CanPickOrderItems,
                Name = "Order Picking",
                SvgPath = "res:Resources.Svg.ProductPicking",
                TapCommand = new Command(async () => await _currentApp.NavigateTo(
                    new ShipmentOpsArfspTabbedPage(WarehouseOpsType.OrderPicking, Warehouse, fifteenMinuteShipmentsOnly: false)))
            },
            new MenuDto()
            {
                ShouldShow = _currentApp.State.CanPickExportItems,
                Name = "Export Picking",
                SvgPath = "res:Resources.Svg.ExportPicking",
                TapCommand = new Command(async () => await _currentApp.NavigateTo(WarehousePageFactory.ExportToWhSelectorPage))
            },
            new MenuDto()
            {
                ShouldShow = _currentApp.State.CanPickOrderItems,
                Name = "Clean Up Basket",
                SvgPath = "res:Resources.Svg.RemoveCart",
                TapCommand = new Command(async () => await _currentApp.NavigateTo(new ShipmentOpsArfspTabbedPage(WarehouseOpsType.CleanUpBasket, Warehouse, fifteenMinuteShipmentsOnly: false)))
            },
            new MenuDto()
            {
                ShouldShow = _currentApp.State.CanPickIntraDispatchItems,
                Name = "Intra Dispatch Picking",
                SvgPath = "res:Resources.Svg.IntraDispatchPicking",
                TapCommand = new Command(async () => await _currentApp.NavigateTo(new IntraDispatchShipmentPage(Warehouse, WarehouseOpsType.IntraDispatchPicking)))
            },
            new MenuDto()
            {
                ShouldShow = _currentApp.State.CanReceiveAndMergeIntraDispatchItems,
                Name = "Intra Receive",
                SvgPath = "res:Resources.Svg.ScanQrCode",
                TapCommand = new Command(() =>
                {
                    // The QR scanner is shared by every scanning tile, so this tile sets both its
                    // backup and success actions before starting the scanner. Otherwise the
                    // actions left by the last scanning tile tapped would run. "Manual Entry"
                    // opens the receive page without a shipment tag.
                    _currentApp.QrCodeScanner.SetBackupAction("Manual Entry", async () =>
                    {
                        await _currentApp.NavigateTo(new ScanIntraReceiveItemsWithStaticActionPage(Warehouse));
                    });
                    // On a successful scan, the scanned text is passed to the receive page as the
                    // shipment tag.
                    _currentApp.QrCodeScanner.SetSuccessfulScanAction(async scannedShipmentTag =>
                    {
                        await _currentApp.NavigateTo(new ScanIntraReceiveItemsWithStaticActionPage(Warehouse, scannedShipmentTag));
                    });
                    // Started only after both actions are set, so the first scan result already
                    // reaches this tile's handlers.
                    _currentApp.QrCodeScanner.StartNativeScanningUi();
                }),
            },
            new MenuDto()
            {
                ShouldShow = _currentApp.State.CanPickCartons,
                Name = "Carton Picking",
                SvgPath = "res:Resources.Svg.CartonPicking",
                TapCommand = new Command(async () => await _currentApp.NavigateTo(new CartonOpsPage(Warehouse, WarehouseOpsType.CartonPicking)))
            },
            new MenuDto()
            {
                ShouldShow = _currentApp.State.CanSortExportProducts,
                Name = "Export Sorting",
                SvgPath = "res:Resources.Svg.SortExportProducts",
                TapCommand = new Command(async () => await _currentApp.NavigateTo(
                    new ProductOpsPage(Warehouse, WarehouseOpsType.ExportSorting, shouldShowContextualLocation: true)))
            },
            new MenuDto()
            {
                ShouldShow = _currentApp.State.CanDispatchExportProducts,
                Name = "Export Dispatch",
                SvgPath = "res:Resources.Svg.ExportDispatchZone",
                TapCommand = new Command(async () => await _currentApp.NavigateTo(WarehousePageFactory.ExportDispatchToWhSelectorPage))
            },
            new MenuDto
            {
                ShouldShow = _currentApp.State.CanPerformMarketPurchase || _currentApp.State.CanPerformActionOnPurchasedItems || _currentApp.State.CanPerformActionOnPurchasedResidueItems,
                Name = "Market Purchase",
                SvgPath = "res:Resources.Svg.Purchase",
                TapCommand = new Command(async () =>
                {
                    // Shown when any one of three purchase permissions is held. The tabbed flag is
                    // set before navigation so it is already true when the page is pushed.
                    // HomePage's action clears it again.
                    _currentApp.IsTabbedProductOpsPage = true;
                    await _currentApp.NavigateTo(new MarketPurchaseHomePage(Warehouse));
                })
            },
            new MenuDto()
            {
                ShouldShow = _currentApp.State.CanMergePurchases,
                Name = "Merge Purchase",
                SvgPath = "res:Resources.Svg.Merge",
                TapCommand = new Command(async () => await _currentApp.NavigateTo(new MarketPurchasePage(Warehouse)))
            },
            new MenuDto
            {
                ShouldShow = _currentApp.State.CanPerformStockAudit,
                Name = "Audit",
                SvgPath = "res:Resources.Svg.Audit",
                TapCommand = new Command(async () => await _currentApp.NavigateTo(new StockAuditPage()))
            },
            new MenuDto()
            {
                ShouldShow = _currentApp.State.CanPerformStockAudit,
                Name = "Audit Tasks",
                SvgPath ="res:Resources.Svg.Audit",
                TapCommand = new Command(async () => await _currentApp.NavigateTo(new ShelfAuditPotPage(Warehouse)))
            },
            new MenuDto()
            {
                ShouldShow = _currentApp.State.CanShelveImportItems,
                Name = "Import Shelving",
                SvgPath = "res:Resources.Svg.ImportProductShelving",
                TapCommand = new Command(async () => await _currentApp.NavigateTo(
                    new ProductOpsPage(Warehouse, WarehouseOpsType.ImportShelving, shouldShowContextualLocation: true)))
            },
            new MenuDto()
            {
                ShouldShow = _currentApp.State.CanPerformSorting,
                Name = "Sorting",
                SvgPath = "res:Resources.Svg.Sorting",
                TapCommand = new Command(async () => await _currentApp.NavigateTo(
                    new ProductOpsPage(Warehouse, WarehouseOpsType.Sorting)))
            },
            new MenuDto()
            {
                ShouldShow = _currentApp.State.CanPerformShelving,
                Name = "Product Shelving",
                SvgPath = "res:Resources.Svg.ProductShelving",
                TapCommand = new Command(async () => await _currentApp.NavigateTo(
                    Warehouse.Type == WarehouseType.Pot
                        ? (Page)new ProductShelvingPotPage(Warehouse)
                        : new ProductOpsPage(Warehouse, WarehouseOpsType.ProductShelving, shouldShowContextualLocation: true)))
            },
            new MenuDto()
            {
                ShouldShow = _currentApp.State.CanPerformFrozenPerishableShelfTransfer,
                Name = "Frozen Perishable Shelving",
                SvgPath = "res:Resources.Svg.FrozenPerishableShelfTransfer",
                TapCommand = new Command(async () =>
                {
                    // Opens the transfer page and hands it a callback that opens a second
                    // ProductOpsPage for FrozenPerishableShelving with the same positional
                    // arguments. When, or whether, that callback runs is decided by the transfer
                    // page.
                    await _currentApp.NavigateTo(new ProductOpsPage(Warehouse,
                        WarehouseOpsType.FrozenPerishableShelfTransfer,
                        true,
                        "Transfer",
                        async () => await _currentApp.NavigateTo(new ProductOpsPage(Warehouse,
                            WarehouseOpsType.FrozenPerishableShelving,
                            true,
                            "Transfer"))));
                })
            },
            new MenuDto()
            {
                ShouldShow = _currentApp.State.CanShelveCartons,
                Name = "Carton Shelving",
                SvgPath = "res:Resources.Svg.CartonShelving",
                TapCommand = new Command(async () => await _currentApp.NavigateTo(new CartonOpsPage(Warehouse, WarehouseOpsType.CartonShelving)))
            },
            new MenuDto
            {
                ShouldShow = _currentApp.State.CanManageUnpackedLeftovers,
                Name = "Unpacked Leftovers",
                SvgPath = "res:Resources.Svg.AvailableInUnboxingZone",
                TapCommand = new Command(async () => await _currentApp.NavigateTo(
                    new ProductOpsPage(Warehouse, WarehouseOpsType.UnpackedLeftovers, shouldShowContextualLocation: true)))
            },
            new MenuDto()
            {
                ShouldShow = _currentApp.State.CanPerformReturnsReshelving,
                Name = "Returns Reshelving",
                SvgPath = "res:Resources.Svg.Reshelve",
                TapCommand = new Command(async () => await
                    _currentApp.NavigateTo(new ProductOpsPage(Warehouse, WarehouseOpsType.ReturnReshelving, shouldShowContextualLocation: true)))
            },
            new MenuDto()
            {
                ShouldShow = _currentApp.State.CanPerformShelving,
                Name = "Unshelved Things",
                SvgPath = "res:Resources.Svg.UnshelvedThings",
                TapCommand = new Command(async () => await _currentApp.NavigateTo(
                    new ProductOpsPage(Warehouse, WarehouseOpsType.UnshelvedThings, shouldShowContextualLocation: true)))
            },
            new MenuDto()
            {
                ShouldShow = _currentApp.State.CanShelveImportItems,
                Name = "Import Overflow Zone",
                SvgPath = "res:Resources.Svg.ImportOverflowZone",
                TapCommand = new Command(async () => await _currentApp.NavigateTo(
                    new ProductOpsPage(Warehouse, WarehouseOpsType.ImportOverflowZone, shouldShowContextualLocation: true)))
            },
            new MenuDto
            {
                ShouldShow = _currentApp.State.CanAuditFlaggedShelves,
                Name = "Review Shelves",
                SvgPath = "res:Resources.Svg.Review",
                TapCommand = new Command(async () => await _currentApp.NavigateTo(
                    new ProductOpsPage(Warehouse, WarehouseOpsType.ReviewFlaggedShelves, shouldShowContextualLocation: true)))
            },
            new MenuDto()
            {
                ShouldShow = _currentApp.State.CanManageRecallTransit,
                Name = "Recall Transit",
                SvgPath = "res:Resources.Svg.recall",
                TapCommand = new Command(async () => await _currentApp.NavigateTo(WarehousePageFactory.RecallTransitSourceWhSelectorPage))
            },
            new MenuDto()
            {
                ShouldShow = _currentApp.State.CanManageRecycleTransit,
                Name = "Recycle Transit",
                SvgPath = "res:Resources.Svg.RecycleBin",
                TapCommand = new Command(async () => await _currentApp.NavigateTo(
                    WarehousePageFactory.RecycleTransitSourceWhSelectorPage))
            },
            new MenuDto()
            {
                ShouldShow = _currentApp.State.CanManageRecycleZone,
                Name = "Recycle Zone",
                SvgPath = "res:Resources.Svg.Recycle",
                TapCommand = new Command(async () => await _currentApp.NavigateTo(
                    new ProductOpsPage(Warehouse, WarehouseOpsType.ManageRecycleZone, shouldShowContextualLocation: false, staticOptionText: null,
                        null,
                        true)))
            },
            new MenuDto()
            {
                ShouldShow = _currentApp.State.CanManageReturnZone,
                Name = "Returns",
                SvgPath = "res:Resources.Svg.ReturnHome",
                TapCommand = new Command(async () =>
                {
                    // Set before navigating, so it is true when ReturnsHomePage is pushed.
                    // HomePage's action resets it to false.
                    _currentApp.IsNonTabbedPage = true;
                    await _currentApp.NavigateTo(new ReturnsHomePage(Warehouse));
                })
            },
            new MenuDto()
            {
                ShouldShow = _currentApp.State.CanPerformIntraDispatchReturns,
                Name = "Intra Dispatch Returns",
                SvgPath = "res:Resources.Svg.IntraDispatchReturns",
                TapCommand = new Command(() =>
                {
                    // Follows the same scanner setup as Intra Receive, but uses the return page.
                    // Manual entry opens the page with no tag.
                    _currentApp.QrCodeScanner.SetBackupAction("Manual Entry", async () =>
                    {
                        await _currentApp.NavigateTo(new ScanIntraReturnItemsWithStaticActionPage(Warehouse));
                    });
                    // A scanned tag is passed straight into the return page.
                    _currentApp.QrCodeScanner.SetSuccessfulScanAction(async scannedShipmentTag =>
                    {
                        await _currentApp.NavigateTo(new ScanIntraReturnItemsWithStaticActionPage(Warehouse, scannedShipmentTag));
                    });
                    // Starts the scanner with the return handlers that were just set.
                    _currentApp.QrCodeScanner.StartNativeScanningUi();
                })
            },
            new MenuDto()
            {
                ShouldShow = _currentApp.State.CanPerformStockRebalance,
                Name = "Stock Rebalance",
                SvgPath = "res:Resources.Svg.Balance",
                TapCommand = new Command(async () => await _currentApp.NavigateTo(new RebalancingHomePage(Warehouse)))
            },
            new MenuDto()
            {
                ShouldShow = _currentApp.State.CanManageCrossDock,
                Name = "Cross Dock Dispatch",
                SvgPath = "res:Resources.Svg.CrossdockingDispatch",
                TapCommand = new Command(async () => await _currentApp.NavigateTo(new CrossDockPotPage(CrossDockAction.Dispatch, Warehouse)))
            },
            new MenuDto()
            {
                ShouldShow = _currentApp.State.CanManageCrossDock,
                Name = "Cross Dock Receive",
                SvgPath = "res:Resources.Svg.CrossdockingReceive",
                TapCommand = new Command(async () => await _currentApp.NavigateTo(new CrossDockPotPage(CrossDockAction.Receive, Warehouse)))
            },
            new MenuDto
            {
                ShouldShow = _currentApp.State.CanPickOrderItems,
                Name = "15 Min Picking",
                SvgPath = "res:Resources.Svg.15MinsPicking",
                TapCommand = new Command(async () => await _currentApp.NavigateTo(new ShipmentOpsArfspTabbedPage(WarehouseOpsType.OrderPicking, Warehouse, fifteenMinuteShipmentsOnly: true)))
            },
            new MenuDto
            {
                ShouldShow = _currentApp.State.CanAccessOpsConsole,
                Name = "15 Min Ops",
                SvgPath = "res:Resources.Svg.LightningCog",
                TapCommand = new Command(async () =>
                {
                    // Gated by CanAccessOpsConsole rather than the picking permission used by 15
                    // Min Picking. Like Returns, it sets IsNonTabbedPage to true before
                    // navigating.
                    _currentApp.IsNonTabbedPage = true;
                    await _currentApp.NavigateTo(new ShipmentOpsPage(Warehouse, WarehouseOpsType.OpsFor15MinDeliveries));
                })
            },
            new MenuDto()
            {
                ShouldShow = _currentApp.State.CanAccessReceiveAndSortPackages,
                Name = "Receive/Sort Packages",
                SvgPath = "res:Resources.Svg.receivePackage",
                TapCommand = new Command(() =>
                {
                    // Unlike Returns and 15 Min Ops, this tile sets IsNonTabbedPage to false
                    // before scanning.
                    _currentApp.IsNonTabbedPage = false;
                    // This tile offers no manual entry, so a backup action left by another tile is
                    // cleared before the success action is set and the scanner started.
                    _currentApp.QrCodeScanner.SetBackupAction(null, null);
                    // The scanned text is treated as a tracking reference and passed to
                    // ScannedPackagePage.
                    _currentApp.QrCodeScanner.SetSuccessfulScanAction(async scannedTrackingRef =>
                    {
                        await _currentApp.NavigateTo(new ScannedPackagePage(Warehouse, scannedTrackingRef));
                    });
                    // Starts the scanner with no backup action, so there is no manual entry route
                    // from this tile.
                    _currentApp.QrCodeScanner.StartNativeScanningUi();
                })
            },
            new MenuDto()
            {
                ShouldShow = _currentApp.State.CanScanPackage,
                Name = "Scan Package",
                SvgPath = "res:Resources.Svg.ScanQrCode",
                TapCommand = new Command(() =>
                {
                    // Uses the same icon as Intra Receive, with its own handlers. Manual entry
                    // opens the package page with no tracking reference.
                    _currentApp.QrCodeScanner.SetBackupAction("Manual Entry", async () =>
                    {
                        await _currentApp.NavigateTo(new ScannedPackageWithStaticActionPage(Warehouse));
                    });
                    // A successful scan opens the package page with the scanned tracking
                    // reference.
                    _currentApp.QrCodeScanner.SetSuccessfulScanAction(async scannedTrackingRef =>
                    {
                        await _currentApp.NavigateTo(new ScannedPackageWithStaticActionPage(Warehouse, scannedTrackingRef));
                    });
                    // Starts scanning only after both of this tile's actions replace those of any
                    // earlier scanning tile.
                    _currentApp.QrCodeScanner.StartNativeScanningUi();
                })
            },
            new MenuDto()
            {
                ShouldShow = _currentApp.State.CanReceiveVendorReplacement,
                Name = "Receive Vendor Replacement",
                SvgPath = "res:Resources.Svg.VendorReplacement",
                TapCommand = new Command(async () => await _currentApp.NavigateTo(new ProductOpsPage(
                    Warehouse, WarehouseOpsType.ReceiveVendorReplacement, shouldShowContextualLocation: true)))
            },
            new MenuDto
            {
                ShouldShow = _currentApp.State.CanPerformStockAudit && Warehouse?.Type != WarehouseType.Pot,
                Name = "Complaint Audit",
                SvgPath = "res:Resources.Svg.Audit",
                TapCommand = new Command(async () => await _currentApp.NavigateTo(new ComplaintAuditPage()))
            }
        };
    }
}
