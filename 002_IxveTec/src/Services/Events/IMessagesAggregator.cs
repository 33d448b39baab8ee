/*
 * Publish and subscribe hub for BaseMessageModel messages; Subscribe returns an IDisposable
 * handle.
 */
using IxveTec.Models.Messages;
using System;

namespace IxveTec.Services.Events
{
    public interface IMessagesAggregator
    {
        void Publish(BaseMessageModel model);
        IDisposable Subscribe<T>(Action<BaseMessageModel> action) where T : BaseMessageModel;
    }
}
