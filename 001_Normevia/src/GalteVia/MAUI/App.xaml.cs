/*
 * Starts the app on a navigation stack rooted at StartView and tracks whether its window is
 * active. CreateWindow hooks the window's Activated and Deactivated events; each sets
 * IsWindowActivated before raising OnWindowActivated with the new value, so subscribers may read
 * either the argument or the property.
 */
using Normevia.Views;
using System;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui;
using Microsoft.Maui.Controls; 
using Microsoft.Maui.Graphics;
using Normevia.Resources;
using Normevia.Configuration;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Crashes;
using Microsoft.AppCenter.Analytics;
using Microsoft.Maui.Storage;

namespace GalteVia.MAUI {
    public partial class App : Application {
        public bool IsWindowActivated { get; private set; }

        public event Action<bool> OnWindowActivated;

        public App() {
            this.InitializeComponent();

            MainPage = new NavigationPage(new StartView(null));
        }

        protected override Window CreateWindow(IActivationState activationState) {
            var window = base.CreateWindow(activationState);

            window.Activated += (s, e) => {
                this.IsWindowActivated = true;
                OnWindowActivated?.Invoke(this.IsWindowActivated);
            };

            window.Deactivated += (s ,e) => {
                this.IsWindowActivated = false;
                OnWindowActivated?.Invoke(this.IsWindowActivated);
            };

            return window;
        }
    }
}
