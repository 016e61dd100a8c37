/*
 * Storable form of a named cost set, holding a unit-system flag, a currency and three item lists,
 * each initialized to an empty list rather than null.
 */
namespace AlreLix.Classes
{
    public class ConstructionCostSetDto
    {
        public string Name { get; set; } = "";
        public bool IsImperial { get; set; }
        public Currency Currency { get; set; }

        public List<ConstructionCostItemDto> Materialeinkauf { get; set; } = new();
        public List<ConstructionCostItemDto> Verlegekosten { get; set; } = new();
        public List<ConstructionCostItemDto> Baustellenkosten { get; set; } = new();
    }
}
