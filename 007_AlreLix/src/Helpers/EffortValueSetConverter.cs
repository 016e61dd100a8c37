/*
 * Builds the storable DTO of an effort value set from its view model, copying the name from
 * SetName, the unit-system flag, and each row's diameter and two effort values into a new list in
 * the same order.
 */
using AlreLix.Classes;
using AlreLix.ViewModels;

namespace AlreLix.Helpers
{
    public static class EffortValueSetConverter
    {
        public static EffortValueSetDto ToDto(EffortValueSetViewModel vm)
        {
            return new EffortValueSetDto
            {
                Name = vm.SetName,
                IsImperial = vm.IsImperial,
                Values = vm.Values.Select(v => new EffortValueDto
                {
                    Diameter = v.Diameter,
                    BarEffort = v.BarEffort,
                    MelmerenEffort = v.MelmerenEffort
                }).ToList()
            };
        }
    }
}
