/*
 * Forwards reader commands to a web view and receives its events through reactive streams.
 * InvokeJSFunction, LoadHtml, NavigateTo and SetDocumentZoom each wrap their argument in a request
 * object and push it onto a BehaviorSubject, which is exposed read-only as Request. The view side
 * returns results through the Response observer. Each response is posted to the main thread and
 * passed first to HandleBaseResponse for native web-view events, then to HandleJsResponse for
 * events raised by page script. HandleJsResponse parses those string payloads into numbers or URIs
 * before calling the base-class handlers.
 */
using System;
using System.Globalization;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Graphics;
using IxveTec.Views.Reader.Impl;

namespace Normevia.ViewModels
{
	public class BookContentViewModel : BaseContentPageViewImpl, IBookContentViewModel
	{
		private Uri _url;
		/// <summary>
		/// Set in the constructor with "." as the decimal separator, so a zoom string such as
		/// "1.25" parses as 1.25 whatever the device culture.
		/// </summary>
		private NumberFormatInfo _doubleFormat;
		
		public override event Action<Uri> OnPageStarted;
		public override event Action<Uri> OnDocumentLoaded;
		public override event Action OnSwipeLeft;
		public override event Action OnSwipeRight;
		public override Uri Url { get { return _url; } }

		/// <summary>
		/// Only the title is used; it becomes PageTitle, and the url argument is ignored.
		/// </summary>
		public override void JsOnContentLoadedEvent(Uri url, string title)
		{
			PageTitle = title;
		}
		public override void JsOnPageStartedEvent(Uri url)
		{
			// do nothing
		}

		/// <summary>
		/// Нативный скролл
		/// </summary>
		Point _nativeScroll = Point.Zero;

		public BookContentViewModel()
		{
			_doubleFormat = new NumberFormatInfo();
			_doubleFormat.NumberDecimalSeparator = ".";
			InitStreams();
		}


		/// <summary>
		/// Потоки данных
		/// </summary>
		BehaviorSubject<IBaseRequest> _requestSubject = new BehaviorSubject<IBaseRequest>(null);



		#region Вызов методов браузера

		public override void InvokeJSFunction(string name, object[] @params)
		{
			_requestSubject.OnNext(new InvokeJsRequest
			{
				JS = name,
				Args = @params
			});
		}
		public override void LoadHtml(string text)
		{
			_requestSubject.OnNext(new SetHtmlRequest
			{
				Value = text
			});
		}
		public override void NavigateTo(Uri uri)
		{
			_requestSubject.OnNext(new SetUrlRequest
			{
				Value = uri
			});
		}
		public override void SetDocumentZoom(double value)
		{
			_requestSubject.OnNext(new SetZoomRequest
			{
				Value = value
			});
		}
		public override void Dispose() {}
			
		#endregion
		#region инициализация и обработка потоков данных



		public IObservable<IBaseRequest> Request { get; private set; }
		public IObserver<IBaseResponse> Response { get; private set; }


		void InitStreams()
		{
			// A BehaviorSubject replays its latest value to each new subscriber, so a subscriber
			// first receives null (the initial value) or the most recent request.
			Request = _requestSubject.AsObservable();
			// Every response pushed by the view ends up in HandleResponse.
			Response = Observer.Create<IBaseResponse>(HandleResponse);
		}

		void HandleResponse(IBaseResponse arg)
		{
			// Handlers raise events and set bound properties, so work is posted to the main
			// thread; HandleResponse returns before the response is handled.
			MainThread.BeginInvokeOnMainThread(() =>
			{
				// Any exception is swallowed, so a failing base handler also skips
				// HandleJsResponse for that response.
				try
				{
					HandleBaseResponse(arg);
					HandleJsResponse(arg);
				}
				catch (Exception) { }
			});
		}

		void HandleBaseResponse(IBaseResponse arg)
		{
			if (arg is PageStartedResponse)
			{
				var response = (PageStartedResponse)arg;
				// Navigations to data-scheme URIs raise no OnPageStarted; the same filter applies
				// to OnDocumentLoaded below.
				if (response.Value.Scheme == "data") return;
				OnPageStarted?.Invoke(response.Value);
			}
			
			if (arg is DocumentLoadedResponse)
			{
				var response = (DocumentLoadedResponse)arg;
				if (response.Value.Scheme == "data") return;
				OnDocumentLoaded?.Invoke(response.Value);
			}

			if (arg is SwipeLeftResponse)
			{
				OnSwipeLeft?.Invoke();
			}
			if (arg is SwipeRightResponse)
			{
				OnSwipeRight?.Invoke();
			}

			if (arg is CurrentUrlResponse)
			{
				var response = (CurrentUrlResponse)arg;
				// Backs the Url property with the last URL the view reported.
				_url = response.Value;
			}
			if (arg is CurrentTitleResponse)
			{
				var response = (CurrentTitleResponse)arg;
				PageTitle = response.Value;
			}
			if (arg is CurrentZoomResponse)
			{
				var response = (CurrentZoomResponse)arg;
				DocumentZoomValue = response.Value;
			}
			if (arg is CurrentScrollResponse)
			{
				var response = (CurrentScrollResponse)arg;
				// The scroll offset is only stored here; nothing in this class reads it.
				_nativeScroll = response.Value;
			}
		}
		void HandleJsResponse(IBaseResponse arg)
		{
			if (arg is JsOnContentLoadedEvent)
			{
				var r = (JsOnContentLoadedEvent)arg;
				// A null Url is passed on as null; a string that is not an absolute URI makes new
				// Uri throw, and the catch in HandleResponse drops the event.
				JsOnContentLoadedEvent(r.Url == null ? null : new Uri(r.Url), r.Title);
			}
			if (arg is JsOnPageStartedEvent)
			{
				var r = (JsOnPageStartedEvent)arg;
				JsOnPageStartedEvent(r.Url == null ? null : new Uri(r.Url));
			}
			if (arg is JsOnPageLoadedEvent)
			{
				JsOnPageLoadedEvent();
			}

			if (arg is JsOnBeforeUnloadEvent)
			{
				var r = (JsOnBeforeUnloadEvent)arg;
				JsOnBeforeUnloadEvent(r.Url == null ? null : new Uri(r.Url));
			}
			if (arg is JsOnErrorLogEvent)
			{
				var r = (JsOnErrorLogEvent)arg;
				JsOnErrorLogEvent(r.Name, r.Message);
			}
			if (arg is JsOnPageScrollEvent)
			{
				var r = (JsOnPageScrollEvent)arg;
				// A value that does not parse as an int is reported as 0.
				JsOnPageScrollEvent(
					int.TryParse(r.Vertical, out int v) ? v : 0,
					int.TryParse(r.Horizontal, out int h) ? h : 0);
			}
			if (arg is JsOnPageScrolledToBottomEvent)
			{
				var r = (JsOnPageScrolledToBottomEvent)arg;
				JsOnPageScrolledToBottomEvent(r.EpubId);
			}
			if (arg is JsOnDocumentZoomChangedEvent)
			{
				var r = (JsOnDocumentZoomChangedEvent)arg;
				// "1.5" gives 1.5; an unparsable value falls back to a zoom of 1.0.
				JsOnDocumentZoomChangedEvent(double.TryParse(r.Value, NumberStyles.Any, _doubleFormat, out double v) ? v : 1.0);
			}
			if (arg is JsOnDocumentClickEvent)
			{
				JsOnDocumentClickEvent();
			}
			if (arg is JsSetTextSearchResultsCount)
			{
				var r = (JsSetTextSearchResultsCount)arg;
				JsOnSetTextSearchResultsCountEvent(int.TryParse(r.Value, out int v) ? v : 0);
			}
			if (arg is JsOnTextSearchCursorMoved)
			{
				var r = (JsOnTextSearchCursorMoved)arg;
				JsOnTextSearchCursorMovedEvent(
					int.TryParse(r.Current, out int current) ? current : 0,
					int.TryParse(r.Top, out int top) ? top : 0);
			}
			if (arg is JsOnTextSearchCursorReachedBorder)
			{
				var r = (JsOnTextSearchCursorReachedBorder)arg;
				JsOnTextSearchCursorReachedBorderEvent(int.TryParse(r.Value, out int v) ? v : 0);
			}
			if (arg is JsOnSubmitContentTask)
			{
				var r = (JsOnSubmitContentTask)arg;
				// The comparison ignores case, so only "true" in any casing gives true; null or
				// any other text gives false.
				JsOnSubmitContentTaskEvent(r.TestId, r.ResultId, r.Percent?.ToLower() == "true");
			}
		}

		#endregion
	}
}
