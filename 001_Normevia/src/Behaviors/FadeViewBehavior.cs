/*
 * Fades its attached view in or out whenever the bindable IsTriggered flag changes, over Duration
 * milliseconds with a cubic ease. Attaching stores the view and mirrors its binding context onto
 * the behavior, so IsTriggered can bind to the view's view model. True shows the view and fades
 * opacity from 0 to 1; false fades from 1 to 0 and hides the view once the fade ends.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using System;
using Normevia.AppSystem;
using Microsoft.Maui.Controls.Xaml;

namespace Normevia.Behaviors {

    internal class FadeViewBehavior : Behavior<View> {
        public static readonly BindableProperty IsTriggeredProperty = BindableProperty.Create(
            propertyName: "IsTriggered",
            returnType: typeof(bool),
            declaringType: typeof(FadeViewBehavior),
            defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: (bindable, oldValue, newValue) => {
                var control = bindable as FadeViewBehavior;
                control.AnimateView((bool)newValue);
            }
        );

        public static readonly BindableProperty DurationProperty = BindableProperty.Create(
            propertyName: "Duration",
            returnType: typeof(uint),
            declaringType: typeof(FadeViewBehavior),
            defaultBindingMode: BindingMode.TwoWay,
            defaultValue: AppConst.UI.FADE_ANIMATION_DURATION
        );

        public bool IsTriggered {
            get => (bool)GetValue(IsTriggeredProperty);
            set => SetValue(IsTriggeredProperty, value);
        }

        public uint Duration {
            get => (uint)GetValue(DurationProperty);
            set => SetValue(DurationProperty, value);
        }

        View Control;

        /// <summary>
        /// async void, so the property callback returns before the fade ends and the IsVisible
        /// change after the await happens on completion. Each branch sets the start opacity first,
        /// so the fade covers the full range even if the view was mid-fade.
        /// </summary>
        private async void AnimateView(bool isTriggered) {
            if (Control == null) {
                return;
            }
            if (isTriggered == false) {
                Control.Opacity = 1;
                await Control.FadeTo(0, Duration, Easing.CubicInOut);
                Control.IsVisible = false;
            }
            else {
                Control.IsVisible = true;
                Control.Opacity = 0;
                await Control.FadeTo(1, Duration, Easing.CubicInOut);
            }
        }

        private void BindableBindingContextChanged(object s, EventArgs e) {
            this.BindingContext = (s as View).BindingContext;
        }

        protected override void OnAttachedTo(View bindable) {
            base.OnAttachedTo(bindable);
            Control = bindable;
            bindable.BindingContextChanged += BindableBindingContextChanged;
        }

        protected override void OnDetachingFrom(View bindable) {
            base.OnDetachingFrom(bindable);
            bindable.BindingContextChanged -= BindableBindingContextChanged;
        }

    }
}
