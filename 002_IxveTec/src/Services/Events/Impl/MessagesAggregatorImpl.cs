/*
 * Passes published messages to subscribers through one Rx subject, chaining each OnNext as a
 * continuation of the previous publish so deliveries run on the thread pool one after another in
 * publish order.
 */
using IxveTec.Models.Messages;
using System;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;

namespace IxveTec.Services.Events.Impl
{
    internal class MessagesAggregatorImpl : IMessagesAggregator
    {
        private Subject<IxveTec.Models.Messages.BaseMessageModel> ServiceEventsSubject;
        private Task PublishTask = Task.CompletedTask;

        public void Publish(IxveTec.Models.Messages.BaseMessageModel model)
        {
            lock (ServiceEventsSubject)
            {
                PublishTask = PublishTask.ContinueWith(_ => {
                    ServiceEventsSubject.OnNext(model);
                }, TaskScheduler.Default);
            }
        }

        public IDisposable Subscribe<T>(Action<BaseMessageModel> action) where T : BaseMessageModel
        {
            // Matches the exact runtime type, so a message whose type is a subclass of T is not
            // delivered to this subscriber.
            return ServiceEventsSubject.Where(x => x.GetType() == typeof(T)).Subscribe(action);
        }

        public MessagesAggregatorImpl()
        {
            ServiceEventsSubject = new Subject<IxveTec.Models.Messages.BaseMessageModel>();
        }
    }
}
