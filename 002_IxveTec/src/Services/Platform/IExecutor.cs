/*
 * Dispatches an action to the main thread; the executor itself is disposable.
 */
using System;

namespace IxveTec.Services.Platform
{
    public interface IExecutor : IDisposable
    {
        void InvokeInMainThread(Action action);
    }
}
