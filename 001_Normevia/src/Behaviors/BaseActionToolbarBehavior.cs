/*
 * Fills the toolbar of the page it is attached to with one item chosen by the bindable State, and
 * sends taps on that item to the bindable Command with the state as parameter. Attaching stores
 * the page and copies the page's binding context onto the behavior on each change, so bindings on
 * State and Command resolve against the page's view model. Each State change clears the toolbar
 * and adds the matching item; none matches no case and leaves the toolbar empty.
 */
using System;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Normevia.Models;
using System.Windows.Input;
using Normevia.Resources;
using Microsoft.Maui.Graphics.Text;


namespace Normevia.Behaviors {
    public class BaseActionToolbarBehavior : Behavior<ContentPage> {
        /// <summary>
        /// The change callback passes old and new values to SetState, which ignores equal values
        /// and any change made before attachment.
        /// </summary>
        public static readonly BindableProperty StateProperty = BindableProperty.Create(
            propertyName: "State",
            returnType: typeof(BaseActionToolbarState),
            declaringType: typeof(BaseActionToolbarBehavior),
            defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: (bindable, oldValue, newValue) => {
                var control = bindable as BaseActionToolbarBehavior;
                control.SetState((BaseActionToolbarState)oldValue, (BaseActionToolbarState)newValue);
            },
            defaultValue: BaseActionToolbarState.none
        );

        /// <summary>
        /// The change callback does nothing; each toolbar item reads Command when tapped, so
        /// rebinding it affects items already shown.
        /// </summary>
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(
            propertyName: "Command",
            returnType: typeof(ICommand),
            declaringType: typeof(BaseActionToolbarBehavior),
            defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: (bindable, oldValue, newValue) => {

            }
        );

        public BaseActionToolbarState State {
            get => (BaseActionToolbarState)GetValue(StateProperty);
            set => SetValue(StateProperty, value);
        }

        public ICommand Command {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        private ContentPage _control;

        private void SetState(BaseActionToolbarState oldVal, BaseActionToolbarState newVal) {
            // OnAttachedTo does not call SetState, so the toolbar reflects only State changes made
            // after attaching.
            if (_control == null || oldVal == newVal) {
                return;
            }
            _control.ToolbarItems.Clear();
            switch (newVal) {
                case BaseActionToolbarState.expand: {
                    _control.ToolbarItems.Add(new ToolbarItem(Strings.CommonExpand, Assets.IcToolbarExpand, ()=> {
                        // newVal is captured per item, so the command receives the state that
                        // built this button, e.g. delete for the remove item.
                        Command?.Execute(newVal);
                    }));
                    break;
                }
                case BaseActionToolbarState.delete: {
                    _control.ToolbarItems.Add(new ToolbarItem(Strings.CommonRemove, Assets.IcToolbarDelete, () => {
                        Command?.Execute(newVal);
                    }));
                    break;
                }
                case BaseActionToolbarState.filter: {
                    _control.ToolbarItems.Add(new ToolbarItem(Strings.CommonFilter, Assets.IcMenuFilter, () => {
                        Command?.Execute(newVal);
                    }));
                    break;
                }
                case BaseActionToolbarState.cancel: {
                    _control.ToolbarItems.Add(new ToolbarItem(Strings.CommonCancel, Assets.IcToolbarCancel, () => {
                        Command?.Execute(newVal);
                    }));
                    break;
                }
                case BaseActionToolbarState.logOut: {
                    _control.ToolbarItems.Add(new ToolbarItem(Strings.CommonLogOut, Assets.IcToolbarLogOut, () => {
                        Command?.Execute(newVal);
                    }));
                    break;
                }

            }
        }

        private void BindableBindingContextChanged(object s, EventArgs e) {
            this.BindingContext = (s as ContentPage).BindingContext;
        }

        protected override void OnAttachedTo(ContentPage bindable) {
            base.OnAttachedTo(bindable);
            _control = bindable;
            bindable.BindingContextChanged += BindableBindingContextChanged;
        }

        protected override void OnDetachingFrom(ContentPage bindable) {
            base.OnDetachingFrom(bindable);
            bindable.BindingContextChanged -= BindableBindingContextChanged;
        }


    }
}
