/*
 * Builds the shell from its markup, then opens its first item.
 */
namespace Normevia.Views
{
    public partial class AppShell : Shell
    {
        public AppShell(object args)
        {
            InitializeComponent();

            // Requires at least one item, so it must follow InitializeComponent.
            CurrentItem = Items[0];
        }
    }
}
