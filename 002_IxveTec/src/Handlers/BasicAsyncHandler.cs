/*
 * Runs each unit of work on a Task with its own CancellationTokenSource, kept in a locked list so
 * CancelTasks can signal all pending work at once.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace IxveTec.Handlers
{
    [Obsolete("Механизм устарел и замещен на взаимодействие через репозитории и UseCases")]
    public class BasicAsyncHandler
    {
        private List<CancellationTokenSource> TaskTokenList = new List<CancellationTokenSource>();

        public BasicAsyncHandler()
        {
        }

        public virtual void CancelTasks()
        {
            lock (TaskTokenList)
            {
                foreach (var item in TaskTokenList)
                {
                    item.Cancel();
                }
                TaskTokenList.Clear();
            }
        }

        protected virtual void BeginTask(Action<CancellationToken> start)
        {
            var cancellationSource = new CancellationTokenSource();
            var cancellationToken = cancellationSource.Token;

            lock (TaskTokenList) TaskTokenList.Add(cancellationSource);
            // The token is also passed to StartNew, so work cancelled before it is scheduled never
            // starts.
            Task.Factory.StartNew(() => start.Invoke(cancellationToken), cancellationToken)
                .ContinueWith(t =>
                {
                    // Runs after completion or cancellation; if CancelTasks already cleared the
                    // list, Remove simply returns false.
                    lock (TaskTokenList) return TaskTokenList.Remove(cancellationSource);
                });
        }
    }
}
