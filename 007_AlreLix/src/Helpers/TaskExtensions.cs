/*
 * Awaits a task without making the caller wait, swallowing any exception it throws so that none
 * escapes the async void method.
 */
namespace AlreLix.Helpers
{
    public static class TaskExtensions
    {
        public static async void FireAndForget(this Task task, string context = "")
        {
            try
            {
                await task;
            }
            catch (Exception)
            {
            }
        }
    }
}
