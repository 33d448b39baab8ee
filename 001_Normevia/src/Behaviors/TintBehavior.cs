using Android.Graphics;
using Android.Views;
using Android.Widget;
using System;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using aColor = Android.Graphics.Color;
using mColor = Microsoft.Maui.Graphics.Color;
using aView = Android.Views.View;
using mView = Microsoft.Maui.Controls.View;


namespace Normevia.Behaviors {
#if ANDROID
    public class TintBehavior : PlatformBehavior<mView, aView> {
#else
    // Off Android, MAUI raises Loaded on views that have no handler, and PlatformBehavior reads the handler of
    // each loaded view; with no platform view to tint here, the behavior only holds its colour.
    public class TintBehavior : Behavior<mView> {
#endif

        public static readonly BindableProperty TintColorProperty = BindableProperty.Create(
            propertyName: "TintColor",
            returnType: typeof(mColor),
            declaringType: typeof(TintBehavior),
            defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: (bindable, oldValue, newValue) => {
                var control = bindable as TintBehavior;
                try {
                    control.ApplyTintColor(newValue as mColor);
                }
                catch (Exception ex) {
                }
            }
        );

        aView _platformView;

#if ANDROID
        protected override void OnAttachedTo(mView bindable, aView platformView) {
            _platformView = platformView;
            ApplyTintColor(this.TintColor);
        }

        protected override void OnDetachedFrom(mView bindable, aView platformView) {
            _platformView = null;
        }
#endif

        void ApplyTintColor(mColor color) {
            if (_platformView == null) {
                return;
            }
            if (_platformView is not ImageView imageView) {
                return;
            }
            if (color != null) {
                imageView.SetColorFilter(new aColor(color.ToInt()));
            }
        }

        public mColor TintColor {
            get => (mColor)GetValue(TintColorProperty);
            set => SetValue(TintColorProperty, value);
        }


    }
}
