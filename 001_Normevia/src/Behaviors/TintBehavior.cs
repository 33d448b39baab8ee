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
    public class TintBehavior : PlatformBehavior<mView, aView> {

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

        protected override void OnAttachedTo(mView bindable, aView platformView) {
            _platformView = platformView;
            ApplyTintColor(this.TintColor);
        }

        protected override void OnDetachedFrom(mView bindable, aView platformView) {
            _platformView = null;
        }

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
