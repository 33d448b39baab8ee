using Microsoft.Extensions.Configuration;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Compatibility;
using Microsoft.Maui.Controls.Hosting;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Hosting;
using Microsoft.Maui.Media;
using Microsoft.Maui.Storage;
using Normevia.Configuration;
using Normevia.Controls.Reader;
using Normevia.Dialogs;
#if ANDROID
using Normevia.Handlers.Common;
using Normevia.Handlers.Reader;
using Normevia.Platforms.Android.Handlers;
#endif
using Normevia.Resources;
using IxveTec.Utils;

namespace GalteVia.MAUI {
    public static class MauiProgram {

        public static MauiApp CreateMauiApp() {
            var builder = MauiApp.CreateBuilder();

            builder
                .UseMauiApp<App>()
                .ConfigureFonts(fonts => {
                    fonts.AddFont("Roboto-Black.ttf", Assets.FontNameBlack);
                    fonts.AddFont("Roboto-Bold.ttf", Assets.FontNameBold);
                    fonts.AddFont("Roboto-Light.ttf", Assets.FontNameLight);
                    fonts.AddFont("Roboto-Medium.ttf", Assets.FontNameMedium);
                    fonts.AddFont("Roboto-Regular.ttf", Assets.FontNameRegular);
                    fonts.AddFont("Roboto-Thin.ttf", Assets.FontNameThin);
                })
                .ConfigureMauiHandlers(handlers => {
#if ANDROID
                    handlers.AddHandler(typeof(Shell), typeof(CustomAppShellHandler));
                    handlers.AddHandler(typeof(BookContentView), typeof(BookContentViewHandler));
                    handlers.AddHandler(typeof(Entry), typeof(EntryCustomHandler));
                    handlers.AddHandler(typeof(Label), typeof(LabelCustomHandler));
#endif
                });

            return builder.Build();
        }
    }
}
