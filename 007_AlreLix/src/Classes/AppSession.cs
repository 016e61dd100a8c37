/*
 * Process-wide static state: the active local profile, which starts as a new empty one, and a
 * calculation-history view model that stays null until assigned.
 */
using AlreLix.ViewModels;

namespace AlreLix.Classes
{
    public static class AppSession
    {
        public static LocalProfile Profile { get; set; } = new LocalProfile();
        public static CalculationHistoryWindowViewModel? CalculationHistoryVM;
    }
}
