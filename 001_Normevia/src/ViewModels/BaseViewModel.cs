/*
 * Common base for the app's view models. It keeps the navigation object for subclasses, raises
 * OnViewShow and OnViewHide from the appearance hooks, and routes messages and errors into the
 * inherited overlay dialog. Subclasses must supply Initialize.
 */
using System;
using IxveTec.Presenters.Navigation;
using IxveTec.Views;

namespace Normevia.ViewModels
{
    public abstract class BaseViewModel : BaseOverlaysViewModel, IDisposable, IBaseNormeviaView
    {
        public event Action OnViewShow;
        public event Action OnViewHide;

        public string Title { get; set; }

        protected IPageNavigation _navigation = null;

        public BaseViewModel(IPageNavigation navigation)
        {
            _navigation = navigation;
        }

        public virtual void SetArgs(object args) { return; }

        /// <summary>
        /// Title is an auto-property without its own notification, so the change is raised here.
        /// Assigning Title directly does not update bindings.
        /// </summary>
        public void SetTitle(string text)
        {
            Title = text;
            SetPropertyChanged(nameof(Title));
        }

        public void ShowMessage(string title, string message)
        {
            ShowOverlayDialog(title, message);
        }

        public void ShowError(string text)
        {
            ShowMessage(Resources.Strings.BaseDialogTitleError, text);
        }

        public virtual void OnAppearing()
        {
            OnViewShow?.Invoke();
        }

        public virtual void OnDisappearing()
        {
            OnViewHide?.Invoke();
        }

        public virtual void OnPop()
        {
        }

        public virtual void Dispose()
        {
            
        }

        public abstract void Initialize();
    }
}
