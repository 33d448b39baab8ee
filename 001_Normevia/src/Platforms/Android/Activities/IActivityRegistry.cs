/*
 * Activity lifecycle listener that can also return the last resumed activity.
 */
using Android.App;
using Java.Interop;

namespace Normevia.Platforms.Android.Activities {
    public interface IActivityRegistry : global::Android.App.Application.IActivityLifecycleCallbacks {
        Activity GetLastResumedActivity();
    }
}
