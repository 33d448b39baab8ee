/*
 * Empty marker types for page messages: requests, responses, and JavaScript-raised responses that
 * extend responses. The structs carry no data, so only their type tells one message from another.
 */
namespace Normevia.ViewModels
{
    public interface IBaseRequest
    {
    }

    public interface IBaseResponse
    {
    }

    public interface IJsResponse : IBaseResponse
    {
    }

    public struct CurrentUrlRequest : IBaseRequest
    {
    }

    public struct CurrentTitleRequest : IBaseRequest
    {
    }

    public struct CurrentZoomRequest : IBaseRequest
    {
    }

    public struct SwipeLeftResponse : IBaseResponse
    {
    }

    public struct SwipeRightResponse : IBaseResponse
    {
    }

    public struct JsOnPageLoadedEvent : IJsResponse
    {
    }

    public struct JsOnDocumentClickEvent : IJsResponse
    {
    }
}
