using System;
using System.Threading.Tasks;

namespace IxveTec.Utils
{
    public static class TaskHelper
    {
        /// <summary>
        /// Задача выполняется без ожидания; её ошибка записывается в консоль, а не теряется.
        /// </summary>
        public static void HandleCompletion(this Task task)
        {
            task.ContinueWith(t => Console.WriteLine("{0}: {1}", nameof(TaskHelper), t.Exception?.GetBaseException()),
                TaskContinuationOptions.OnlyOnFaulted);
        }
    }
}
