/*
 * Page whose parameterless constructor forwards null as the argument, and whose view model is an
 * AboutAppViewModel obtained through Resolve.
 */
using Normevia.Utils;
using Normevia.ViewModels;

namespace Normevia.Views
{
    public partial class AboutAppView : BasePageView
    {
        public AboutAppView(object args) : base(args)
        {
            // Loads the page's XAML-defined controls, after the base constructor has received the
            // argument.
            InitializeComponent();
        }

        public AboutAppView() : this(null)
        {
        }

        protected override BaseViewModel BuildViewModel()
        {
            return this.Resolve<AboutAppViewModel>();
        }
    }
}
