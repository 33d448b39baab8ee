/*
 * Abstract page that loads its XAML after the base page sets up its view model.
 */
namespace Normevia.Views
{
    public abstract partial class BasicBookListView : BasePageView
    {
        public BasicBookListView(object args) : base(args) => InitializeComponent();
    }
}
