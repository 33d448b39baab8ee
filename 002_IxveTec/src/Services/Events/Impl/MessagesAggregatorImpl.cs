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

        public void Publish(IxveTec.Models.Messages.BaseMessageModel model)
        {
            Task.Run(() => {
                ServiceEventsSubject.OnNext(model);
            });
        }

        public IDisposable Subscribe<T>(Action<BaseMessageModel> action) where T : BaseMessageModel
        {
            return ServiceEventsSubject.Where(x => x.GetType() == typeof(T)).Subscribe(action);
        }

        public MessagesAggregatorImpl()
        {
            ServiceEventsSubject = new Subject<IxveTec.Models.Messages.BaseMessageModel>();
        }
    }
}
