/*
 * Tracks Android activities through the application lifecycle callbacks. Each activity is stored
 * with its latest status under a weak reference, so the registry itself never keeps an activity
 * alive. Every status callback funnels into SetActivityStatus, which, under a lock, drops
 * collected entries and then updates or adds the entry for the activity. GetLastResumedActivity
 * reads the same list under the same lock to pick a resumed activity.
 */
namespace Normevia.Platforms.Android.Activities.Impl;

internal class ActivityRegistryImpl : Java.Lang.Object,
    IActivityRegistry,
    global::Android.App.Application.IActivityLifecycleCallbacks
{
    public static string ACTIVITY_CREATED = "CREATED";
    public static string ACTIVITY_DESTROYED = "DESTROYED";
    public static string ACTIVITY_PAUSED = "PAUSED";
    public static string ACTIVITY_RESUMED = "RESUMED";
    public static string ACTIVITY_STARTED = "STARTED";
    public static string ACTIVITY_STOPPED = "STOPPED";
    
    /// <summary>
    /// This list is also the lock object for all reads and writes.
    /// </summary>
    private List<ActivityRegistryItem> ActivityRegistry = new List<ActivityRegistryItem>();

    private class ActivityRegistryItem
    {
        private WeakReference<global::Android.App.Activity> ActivityRef = null;
        public string ActivityStatus { get; private set; } = null;
        /// <summary>
        /// Set once when the entry is added, and later status changes leave it untouched.
        /// </summary>
        public DateTimeOffset CreatedOn { get; private set; }

        public global::Android.App.Activity? Activity
        {
            get
            {
                if (ActivityRef != null)
                {
                    if (!ActivityRef.TryGetTarget(out global::Android.App.Activity activity))
                    {
                        return null;
                    }
                    return activity;
                }
                return null;
            }
        }

        /// <summary>
        /// Null once the activity has been collected. Entries are matched by this hash code rather
        /// than by reference.
        /// </summary>
        public int? ActivityHash => Activity?.GetHashCode(); 

        public void SetStatus(string status)
        {
            this.ActivityStatus = status;
        }

        public ActivityRegistryItem(global::Android.App.Activity activity, string status)
        {
            this.CreatedOn = DateTimeOffset.Now;
            this.ActivityRef = new WeakReference<global::Android.App.Activity>(activity);
            this.ActivityStatus = status;
        }
    }

    public ActivityRegistryImpl()
    {
    }

    private void SetActivityStatus(global::Android.App.Activity activity, string status)
    {
        try
        {
            lock (ActivityRegistry)
            {
                // Collected entries are purged on each status change, so a destroyed activity
                // stays listed with DESTROYED status until it is garbage collected.
                ActivityRegistry.RemoveAll(x => x.Activity == null);
                var foundItem = ActivityRegistry
                    .Where(x => x.ActivityHash.GetValueOrDefault(-1) == activity.GetHashCode())
                    .FirstOrDefault();
                if (foundItem != null)
                {
                    // The target can still be collected between the purge and this check. Such an
                    // entry is removed, and a fresh one is added below.
                    if (foundItem.Activity == null)
                    {
                        ActivityRegistry.Remove(foundItem);
                        foundItem = null;
                    }
                    else
                    {
                        foundItem.SetStatus(status);
                    }
                }

                if (foundItem == null)
                {
                    ActivityRegistry.Add(new ActivityRegistryItem(activity, status));
                }
            }
        }
        catch (Exception ex)
        {
        }
    }

    public global::Android.App.Activity? GetLastResumedActivity()
    {
        try
        {
            lock (ActivityRegistry)
            {
                // Among the entries whose status is RESUMED, returns the one added most recently.
                // If A was added at t1 and B at t2 and both are resumed, B is returned, because
                // the ordering uses CreatedOn and not the time of resumption.
                return ActivityRegistry
                    .Where(x => x.ActivityHash.HasValue && x.ActivityStatus == ACTIVITY_RESUMED)
                    .OrderByDescending(x => x.CreatedOn)
                    .Select(x => x.Activity)
                    .FirstOrDefault();
            }
        }
        catch (Exception ex)
        {
            return null;
        }
    }

    public void OnActivityCreated(global::Android.App.Activity activity, global::Android.OS.Bundle? savedInstanceState)
    {
        SetActivityStatus(activity, ACTIVITY_CREATED);
    }

    public void OnActivityDestroyed(global::Android.App.Activity activity)
    {
        SetActivityStatus(activity, ACTIVITY_DESTROYED);
    }

    public void OnActivityPaused(global::Android.App.Activity activity)
    {
        SetActivityStatus(activity, ACTIVITY_PAUSED);
    }

    public void OnActivityResumed(global::Android.App.Activity activity)
    {
        SetActivityStatus(activity, ACTIVITY_RESUMED);
    }

    /// <summary>
    /// Saving instance state leaves the recorded status unchanged.
    /// </summary>
    public void OnActivitySaveInstanceState(global::Android.App.Activity activity, global::Android.OS.Bundle outState)
    {
    }

    public void OnActivityStarted(global::Android.App.Activity activity)
    {
        SetActivityStatus(activity, ACTIVITY_STARTED);
    }

    public void OnActivityStopped(global::Android.App.Activity activity)
    {
        SetActivityStatus(activity, ACTIVITY_STOPPED);
    }
}
