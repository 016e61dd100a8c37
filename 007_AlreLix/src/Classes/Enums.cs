/*
 * Declares the enum choices for currency and reinforcement system used elsewhere.
 */
namespace AlreLix.Classes;

public enum Currency
{
    EUR,
    USD,
    GBP,
}

public enum ReinforcementSystem
{
    Bar,
    Melmeren,
    Both,
}
