/*
 * Creates the page's view model, makes it the binding context and forwards page events to it. The
 * constructor gets the view model from the subclass, passes it the navigation arguments and
 * initializes it. It then sets the binding context before attaching the toolbar behaviour that
 * reads it. On unload, the custom controls in the visual tree are disconnected.
 */
using Normevia.ViewModels;

namespace Normevia.Views
{
    public abstract class BasePageView : ContentPage
    {
        protected object _args;

        /// <summary>
        /// Called from the base constructor, so it runs before the subclass constructor body and
        /// cannot rely on anything that body sets up.
        /// </summary>
        protected abstract BaseViewModel BuildViewModel();
        /// <summary>
        /// Yields null when the binding context is not a BaseViewModel.
        /// </summary>
        protected BaseViewModel ViewModel => BindingContext as BaseViewModel;

        /// <summary>
        /// -1 marks that no size has been allocated yet.
        /// </summary>
        protected double _width = -1;
        protected double _height = -1;

        protected BasePageView(object args)
        {
            _args = args;
            var viewModel = BuildViewModel();
            viewModel.SetArgs(_args);
            viewModel.Initialize();

            BindingContext = viewModel;
            SetUpBehaviours();
            Unloaded += OnUnloaded;
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            // Wraps when both stored values are non-positive and the new size is positive:
            // starting at -1 x -1, a 400 x 800 allocation wraps, while later allocations do not.
            if (_width <= 0 && _height <= 0 && width > 0 && height > 0)
            {
                Content = BuildContentWrapper(Content);
            }

            _width = width;
            _height = height;
            base.OnSizeAllocated(width, height);
        }

        protected override bool OnBackButtonPressed()
        {
            // The view model decides first, and the default back handling runs only if it returns
            // false.
            return ViewModel.OnBackButtonPressed() || base.OnBackButtonPressed();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            ViewModel.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            ViewModel.OnDisappearing();
        }

        protected virtual View BuildContentWrapper(View view)
        {
            Grid wrapper = new Grid();
            wrapper.Children.Add(view);
            wrapper.Children.Add(new Controls.Dialogs.BaseOverlays());
            return wrapper;
        }

        protected void SetUpBehaviours()
        {
            var toobarBehavior = new Behaviors.BaseActionToolbarBehavior();
            // Takes the view model already assigned, so the two bindings below resolve against its
            // properties.
            toobarBehavior.BindingContext = BindingContext;
            Behaviors.Add(toobarBehavior);
            toobarBehavior.SetBinding(Normevia.Behaviors.BaseActionToolbarBehavior.StateProperty, "ToolbarActionState");
            toobarBehavior.SetBinding(Normevia.Behaviors.BaseActionToolbarBehavior.CommandProperty, "ToolbarPrimaryActionCommand");
        }

        protected List<View> GetAllCustomControls()
        {
            return this.GetVisualTreeDescendants()
                .Where(x => x is Controls.ICustomControl)
                .Cast<View>()
                .ToList();
        }

        protected virtual void OnUnloaded(object sender, EventArgs e)
        {
            // Unsubscribing keeps this cleanup from running again on a later unload.
            Unloaded -= OnUnloaded;
            var customControls = GetAllCustomControls();
            foreach (var control in customControls)
            {
                (control as Controls.ICustomControl)?.WillDisconnect();
                control?.Handler?.DisconnectHandler();
            }
        }

        public void Dispose()
        {
            ViewModel?.Dispose();
        }


        public void OnPop()
        {
            ViewModel?.OnPop();
        }
    }
}
