/*
 * Carries cartons between the app and the server. HomogeneousCartonsDto lists the cartons of one
 * product with the actions allowed on them and each action's argument options. CartonActionDto
 * reports one chosen action on a list of cartons at the current warehouse, with its arguments.
 * Each carton is given by its id together with a version.
 */
using System.Collections.Generic;
using Egg.Shared.Backend.Domain.Inventory;
using Egg.Wire.Domain.Catalog;

namespace Egg.Wire.Domain.Fulfillment
{
    public class CartonDto
    {
        public int CartonId { get; set; }
        public int Version { get; set; }
    }

    /// <summary>
    /// Cartons of one product at one place, with the actions the user may report on them.
    /// </summary>
    public class HomogeneousCartonsDto
    {
        /// <summary>
        /// These collections start empty, so a new instance has no null lists, while
        /// CartonActionDto.Cartons has no default and starts null.
        /// </summary>
        public List<CartonDto> Cartons { get; set; } = new List<CartonDto>();
        public ProductVariantDto ProductVariant { get; set; }
        public int CartonSize { get; set; }
        public List<ThingAction> AvailableActions { get; set; } = new List<ThingAction>();
        public IDictionary<ThingAction, IEnumerable<string>> ActionArgOptions { get; set; } =
            new Dictionary<ThingAction, IEnumerable<string>>();
        public IDictionary<string, string> InfoDictionary { get; set; } = new Dictionary<string, string>();
    }

    public class CartonActionDto
    {
        public List<CartonDto> Cartons { get; set; }
        public ThingAction Action { get; set; }
        public int CurrentWarehouseId { get; set; }
        public object[] ActionArgs { get; set; }
    }
}
