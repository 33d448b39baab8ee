/*
 * Runs actions on the Android main thread by posting them to a Handler bound to the main looper.
 * Posting queues the action and returns without waiting for it to run.
 */
using Android.OS;
using IxveTec.Services.Platform;
using System;

namespace Normevia.Platforms.Android.Services.Platform;

class AndroidExecutorImpl : IExecutor
{
    Handler AndroidHandler;
    
    public AndroidExecutorImpl()
    {
        AndroidHandler = new Handler(Looper.MainLooper);
    }

    public void InvokeInMainThread(Action action)
    {
        AndroidHandler.Post(action);
    }

    public void Dispose()
    {
        AndroidHandler.Dispose();
    }
}
