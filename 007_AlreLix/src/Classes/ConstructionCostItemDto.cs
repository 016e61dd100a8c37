/*
 * Plain data record for one cost line, holding name, amount and unit, plus a reinforcement system
 * that defaults to Both and an optional diameter.
 */
namespace AlreLix.Classes
{
    public class ConstructionCostItemDto
    {
        public string Name { get; set; } = "";
        public decimal Amount { get; set; }

        public CostUnit Unit { get; set; }

        // 🔹 Zusätzlich für Materialkosten
        public ReinforcementSystem System { get; set; } = ReinforcementSystem.Both;
        public int? Diameter { get; set; }
    }
}
