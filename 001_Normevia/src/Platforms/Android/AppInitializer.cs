/*
 * Registers the Android-specific services in the shared TinyIoC container. The constructor
 * registers the Android context. The pre-initialization hook registers the main-thread executor,
 * and the post-initialization hook registers the activity registry and the popup dialogs.
 */
using Android.Content;
using IxveTec;
using IxveTec.Services;
using Normevia.Platforms.Android.Activities;
using Normevia.Platforms.Android.Activities.Impl;
using Normevia.Dialogs;
using Normevia.Platforms.Android.Dialogs.Impl;
using Normevia.Platforms.Android.Services.Platform;
using TinyIoC;

namespace Normevia.Platforms.Android;

class AppInitializer : BaseAppInitializer
{
    public AppInitializer(Context context)
    {
        // AndroidCommonPopupDialogsImpl gets this Context through its constructor when the
        // container builds it.
        TinyIoCContainer.Current.Register(context);
    }

    protected override void OnBeforeInitialization(TinyIoCContainer container)
    {
        base.OnBeforeInitialization(container);

        container.Register<IxveTec.Services.Platform.IExecutor, AndroidExecutorImpl>();
    }

    protected override void OnAfterInitialization(TinyIoCContainer container)
    {
        base.OnAfterInitialization(container);

        container.Register<IActivityRegistry, ActivityRegistryImpl>();
        container.Register<ICommonPopupDialogs, AndroidCommonPopupDialogsImpl>();
    }
}
