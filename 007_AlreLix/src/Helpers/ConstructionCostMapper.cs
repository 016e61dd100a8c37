/*
 * Converts cost items and cost sets between their stored DTO form and their view models, copying
 * field by field in both directions. The set-level overloads call the item-level ones for every
 * entry of the three lists. A field added to an item therefore has to be copied in both item
 * methods to survive a round trip.
 */
using AlreLix.Classes;
using AlreLix.ViewModels;

namespace AlreLix.Helpers
{
    public static class ConstructionCostMapper
    {
        public static ConstructionCostItemViewModel FromDto(ConstructionCostItemDto dto)
        {
            return new ConstructionCostItemViewModel
            {
                Name = dto.Name,
                Amount = dto.Amount,
                Unit = dto.Unit,
                System = dto.System,
                Diameter = dto.Diameter
            };
        }

        public static ConstructionCostItemDto ToDto(ConstructionCostItemViewModel vm)
        {
            return new ConstructionCostItemDto
            {
                Name = vm.Name,
                Amount = vm.Amount,
                Unit = vm.Unit,
                System = vm.System,
                Diameter = vm.Diameter
            };
        }

        public static ConstructionCostSetViewModel FromDto(ConstructionCostSetDto dto)
        {
            // The lists are filled with Add after construction rather than assigned, so the set
            // view model must create its own list instances.
            var vm = new ConstructionCostSetViewModel
            {
                Name = dto.Name,
                IsImperial = dto.IsImperial,
                Currency = dto.Currency
            };

            foreach (var itemDto in dto.Materialeinkauf)
                vm.Materialeinkauf.Add(FromDto(itemDto));

            foreach (var itemDto in dto.Verlegekosten)
                vm.Verlegekosten.Add(FromDto(itemDto));

            foreach (var itemDto in dto.Baustellenkosten)
                vm.Baustellenkosten.Add(FromDto(itemDto));

            return vm;
        }

        /// <summary>
        /// Select(ToDto) resolves to the item overload. Each list becomes a new List in the same
        /// order, so the DTO does not share storage with the view model's collections.
        /// </summary>
        public static ConstructionCostSetDto ToDto(ConstructionCostSetViewModel vm)
        {
            return new ConstructionCostSetDto
            {
                Name = vm.Name,
                IsImperial = vm.IsImperial,
                Currency = vm.Currency,
                Materialeinkauf = vm.Materialeinkauf.Select(ToDto).ToList(),
                Verlegekosten = vm.Verlegekosten.Select(ToDto).ToList(),
                Baustellenkosten = vm.Baustellenkosten.Select(ToDto).ToList()
            };
        }
    }
}
