/*
 * Holds no state of its own: Initialize only hands this view and the navigation to the start page
 * presenter.
 */
using IxveTec.Presenters.Navigation;
using IxveTec.Presenters.StartPage;
using IxveTec.Views.StartPage;

namespace Normevia.ViewModels
{
    public class StartViewModel : BaseViewModel, IStartPageView
    {
        private readonly IStartPagePresenter _presenter;   

        public StartViewModel(IPageNavigation navigation, IStartPagePresenter presenter)
            : base(navigation)
        {
            _presenter = presenter;
        }

        public override void Initialize()
        {
            _presenter.Initialize(this, _navigation);
        }
    }
}
