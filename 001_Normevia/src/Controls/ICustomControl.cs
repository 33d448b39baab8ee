/*
 * Contract for controls notified when connected, before disconnecting and after.
 */
namespace Normevia.Controls {
    public interface ICustomControl {
        void Connected();
        void WillDisconnect();
        void Disconnected();
    }
}
