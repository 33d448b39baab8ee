/*
 * Callback that receives a posted message as a JSON string.
 */
namespace Normevia.Handlers.Reader {
    public interface IPostMessageDelegate {
        void OnPostMessage(string json);
    }
}
