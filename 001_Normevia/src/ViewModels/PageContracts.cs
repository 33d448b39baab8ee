/*
 * Message shapes for a page that can load a URL or HTML, change zoom and run script. They are
 * request structs implementing IBaseRequest, response structs implementing IBaseResponse that
 * report URL, title, zoom and scroll, and structs implementing IJsResponse. All of them hold data
 * only. Being structs, they are copied on assignment, and unset members keep their defaults: null
 * for Uri, string and array, 0 for zoom, and (0,0) for the scroll point.
 */
using Microsoft.Maui.Graphics;
using System;

namespace Normevia.ViewModels
{
    public struct SetUrlRequest : IBaseRequest
    {
        public Uri Value { get; set; }
    }

    public struct SetHtmlRequest : IBaseRequest
    {
        public string Value { get; set; }
    }

    public struct SetZoomRequest : IBaseRequest
    {
        public double Value { get; set; }
    }

    public struct InvokeJsRequest : IBaseRequest
    {
        /// <summary>
        /// The script text and its arguments are carried separately. Args may hold values of any
        /// type and is null when not set.
        /// </summary>
        public string JS { get; set; }
        public object[] Args { get; set; }
    }

    public struct PageStartedResponse : IBaseResponse
    {
        public Uri Value { get; set; }
    }

    public struct DocumentLoadedResponse : IBaseResponse
    {
        public Uri Value { get; set; }
    }

    public struct CurrentUrlResponse : IBaseResponse
    {
        public Uri Value { get; set; }
    }

    public struct CurrentTitleResponse : IBaseResponse
    {
        public string Value { get; set; }
    }

    public struct CurrentZoomResponse : IBaseResponse
    {
        public double Value { get; set; }
    }

    public struct CurrentScrollResponse : IBaseResponse
    {
        /// <summary>
        /// Point is the Microsoft.Maui.Graphics struct holding two doubles.
        /// </summary>
        public Point Value { get; set; }
    }

    /// <summary>
    /// Every IJsResponse struct from here on keeps its members as strings, including ones such as
    /// Vertical, Horizontal, Percent and Value, so any numeric use needs parsing by the reader.
    /// </summary>
    public struct JsOnContentLoadedEvent : IJsResponse
    {
        public string Url { get; set; }
        public string Title { get; set; }
    }

    public struct JsOnPageStartedEvent : IJsResponse
    {
        public string Url { get; set; }
    }

    public struct JsOnBeforeUnloadEvent : IJsResponse
    {
        public string Url { get; set; }
    }

    public struct JsOnErrorLogEvent : IJsResponse
    {
        public string Name { get; set; }
        public string Message { get; set; }
    }

    public struct JsOnPageScrollEvent : IJsResponse
    {
        public string Vertical { get; set; }
        public string Horizontal { get; set; }
    }

    public struct JsOnPageScrolledToBottomEvent : IJsResponse
    {
        public string EpubId { get; set; }
    }

    public struct JsOnDocumentZoomChangedEvent : IJsResponse
    {
        public string Value { get; set; }
    }

    public struct JsSetTextSearchResultsCount : IJsResponse
    {
        public string Value { get; set; }
    }

    public struct JsOnTextSearchCursorMoved : IJsResponse
    {
        public string Current { get; set; }
        public string Top { get; set; }
    }

    public struct JsOnTextSearchCursorReachedBorder : IJsResponse
    {
        public string Value { get; set; }
    }

    public struct JsOnSubmitContentTask : IJsResponse
    {
        public string TestId { get; set; }
        public string ResultId { get; set; }
        public string Percent { get; set; }
    }
}
