/*
 * Platform service that reports the current screen orientation.
 */
using IxveTec.Views;

namespace Normevia.Services.Platform {
    public interface IDevicePlatform {
        ViewScreenOrientation GetScreenOrientation();
    }

}
