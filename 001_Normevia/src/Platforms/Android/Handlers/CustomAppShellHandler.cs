/*
 * Replaces the Shell toolbar appearance tracker with one that recolours the toolbar on each layout
 * change. The title takes the title colour, and the menu, navigation and overflow icons are tinted
 * with the foreground colour. SetAppearance stores the appearance and subscribes to LayoutChange,
 * ResetAppearance unsubscribes, and the handler always uses the last stored appearance.
 */
using Android.Content;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;
using View = Android.Views.View;
using Microsoft.Maui.Controls.Handlers.Compatibility;
using Microsoft.Maui.Controls.Platform.Compatibility;

namespace Normevia.Platforms.Android.Handlers;

public class CustomAppShellHandler : ShellRenderer
{
    public CustomAppShellHandler(Context context) : base(context)
    {
    }

    protected override IShellToolbarAppearanceTracker CreateToolbarAppearanceTracker()
    {
        return new CustomToolbarAppearanceTracker();
    }
}

class CustomToolbarAppearanceTracker : IShellToolbarAppearanceTracker
{
    Microsoft.Maui.Controls.ShellAppearance _appearance;

    public void Dispose()
    {
    }

    public void ResetAppearance(Toolbar toolbar, IShellToolbarTracker toolbarTracker)
    {
        toolbar.LayoutChange -= Toolbar_LayoutChange;
    }

    public void SetAppearance(Toolbar toolbar, IShellToolbarTracker toolbarTracker, Microsoft.Maui.Controls.ShellAppearance appearance)
    {
        _appearance = appearance;
        // Unsubscribing first stops repeated SetAppearance calls from attaching the same handler
        // more than once.
        toolbar.LayoutChange -= Toolbar_LayoutChange;
        toolbar.LayoutChange += Toolbar_LayoutChange;
    }

    private void Toolbar_LayoutChange(object sender, View.LayoutChangeEventArgs e)
    {
        var toolbar = sender as Toolbar;
        UpdateIconsTint(toolbar);
    }

    private void UpdateIconsTint(Toolbar toolbar)
    {
        // SetAppearance assigns _appearance before it attaches this handler, so here it holds the
        // latest appearance passed in.
        toolbar.SetTitleTextColor(_appearance.TitleColor.ToInt());

        if (toolbar.Menu != null)
        {
            for (int i = 0; i < toolbar.Menu.Size(); i++)
            {
                var menuItem = toolbar.Menu?.GetItem(i);

                // Null menu entries are skipped; the others are tinted only when they have an
                // icon.
                if (menuItem == null)
                {
                    continue;
                }

                menuItem.Icon?.SetTint(_appearance.ForegroundColor.ToInt());
            }
        }

        toolbar.NavigationIcon?.SetTint(_appearance.ForegroundColor.ToInt());
        toolbar.OverflowIcon?.SetTint(_appearance.ForegroundColor.ToInt());
    }
}
