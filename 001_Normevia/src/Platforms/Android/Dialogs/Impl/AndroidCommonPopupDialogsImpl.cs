/*
 * Shows Android popup dialogs on the activity that the registry reports as last resumed, and
 * returns the answer as a Task. The text dialog is built and shown at once. A background task then
 * waits on a manual-reset handle, which the OK or Cancel button sets. OK first copies the edited
 * text into a captured variable, so the task yields that text; Cancel leaves the result null. The
 * date range dialog returns a completed null result.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using Normevia.Platforms.Android.Activities;
using IxveTec.Resources;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Normevia.Platforms.Android.Dialogs.Impl;

class AndroidCommonPopupDialogsImpl : Normevia.Dialogs.ICommonPopupDialogs
{
    Context AppContext;
    IActivityRegistry ActivityRegistry;
    Handler MainThreadHandler;

    public AndroidCommonPopupDialogsImpl(Context context, IActivityRegistry activityRegistry)
    {
        AppContext = context;
        ActivityRegistry = activityRegistry;
        MainThreadHandler = new Handler(AppContext.MainLooper);
    }

    public Task<Tuple<DateTime?, DateTime?>> ShowDateRangeDialog(string title)
    {
        return Task.FromResult<Tuple<DateTime?, DateTime?>>(null);
    }

    public Task<string> ShowTextInputDialog(string title, string placeholder, string initText)
    {
        var activity = ActivityRegistry.GetLastResumedActivity();

        // With no resumed activity there is nothing to host the dialog, so the result is null at
        // once.
        if (activity == null)
        {
            return Task.FromResult<string>(null);
        }

        var waitHandle = new EventWaitHandle(false, EventResetMode.ManualReset);

        var viewEdit = new EditText(activity)
        {
            LayoutParameters = new LinearLayout.LayoutParams(-1, -1),
            Hint = placeholder,
            Text = initText ?? ""
        };

        var resultText = (string)null;

        var dlg = new AlertDialog.Builder(activity);

        dlg.SetTitle(title);
        // Because the dialog cannot be cancelled, it closes only through the two buttons, and
        // those are what set the wait handle.
        dlg.SetCancelable(false);

        dlg.SetPositiveButton(Strings.CommonOkay, (a, b) =>
        {
            resultText = viewEdit.Text;
            waitHandle.Set();
        });

        dlg.SetNegativeButton(Strings.CommonCancel, (a, b) =>
        {
            waitHandle.Set();
        });

        dlg.SetView(viewEdit);

        dlg.Show();

        return Task.Run(() =>
        {
            waitHandle.WaitOne();
            waitHandle.Dispose();
            dlg.Dispose();

            return resultText;
        });
    }
}
