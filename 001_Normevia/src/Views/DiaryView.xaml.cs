/*
 * Diary page whose view model comes from resolving DiaryViewModel; constructor arguments go
 * unchanged to the base page.
 */
using Normevia.Behaviors;
using Normevia.Utils;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;
using Normevia.ViewModels;
using Normevia.Models;

namespace Normevia.Views
{
    public partial class DiaryView : BasePageView
    {
        public DiaryView(object args) : base(args)
        {
            InitializeComponent();
        }

        /// <summary>
        /// Passes null args to the other constructor, so InitializeComponent still runs.
        /// </summary>
        public DiaryView() : this(null)
        {
        }

        protected override BaseViewModel BuildViewModel()
        {
            return this.Resolve<DiaryViewModel>();
        }
    }
}
