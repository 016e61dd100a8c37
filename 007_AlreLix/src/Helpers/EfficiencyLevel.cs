/*
 * Declares a three-step efficiency scale: Low, Medium, High, in ascending underlying order.
 */
namespace AlreLix.Helpers;

public enum EfficiencyLevel
{
    Low,
    Medium,
    High,
}
