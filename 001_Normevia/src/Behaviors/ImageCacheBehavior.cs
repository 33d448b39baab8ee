/*
 * Lets an Image take its picture from a file path bound to FileSource, and each change of
 * FileSource sets the attached Image's Source from that file. While attached, the behavior copies
 * the image's binding context, so a binding on FileSource resolves against the same data as the
 * image.
 */
using System;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.PlatformConfiguration;

namespace Normevia.Behaviors {
    public class ImageCacheBehavior : Behavior<Image> {
        public static readonly BindableProperty FileSourceProperty = BindableProperty.Create(
            propertyName: "FileSource",
            returnType: typeof(string),
            declaringType: typeof(ImageCacheBehavior),
            defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: (bindable, oldValue, newValue) => {
                var control = bindable as ImageCacheBehavior;
                try {
                    // Any exception here is swallowed and the image keeps its old Source. A value
                    // that arrives before OnAttachedTo has set Control is not applied later,
                    // because nothing rereads FileSource on attach.
                    control.Control.Source = ImageSource.FromFile(newValue as string);
                }
                catch (Exception ex) {
                }
            }
        );

        public string FileSource {
            get => (string)GetValue(FileSourceProperty);
            set => SetValue(FileSourceProperty, value);
        }

        public ImageCacheBehavior() {
            
        }

        Image Control;

        private void BindableBindingContextChanged(object s, EventArgs e) {
            // A behavior does not take its binding context from the element it is attached to, so
            // the context is copied on each change.
            this.BindingContext = (s as View).BindingContext;
        }

        protected override void OnAttachedTo(Image bindable) {
            base.OnAttachedTo(bindable);
            Control = bindable;
            bindable.BindingContextChanged += BindableBindingContextChanged;
        }

        protected override void OnDetachingFrom(Image bindable) {
            base.OnDetachingFrom(bindable);
            // Unsubscribing stops the image from calling back into this behavior after detaching.
            bindable.BindingContextChanged -= BindableBindingContextChanged;
        }

    }
}
