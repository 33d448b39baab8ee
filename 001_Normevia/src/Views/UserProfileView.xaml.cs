/*
 * Profile page that supplies its view model by resolving UserProfileViewModel through Resolve.
 */
using Normevia.Behaviors;
using Normevia.Utils;
using Normevia.ViewModels;

namespace Normevia.Views
{
    public partial class UserProfileView : BasePageView
    {
        public UserProfileView(object args) : base(args)
        {
           
            InitializeComponent();
        }

        /// <summary>
        /// Delegates with null arguments, so the base constructor and InitializeComponent still
        /// run.
        /// </summary>
        public UserProfileView() : this(null)
        {

        }
        protected override BaseViewModel BuildViewModel() => this.Resolve<UserProfileViewModel>();
    }
}
