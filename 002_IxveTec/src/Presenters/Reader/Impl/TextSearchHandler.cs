/*
 * Connects a reader parent to its book text search service. The constructor subscribes to the
 * service's result, start and stop events: start and stop go straight to the parent, and each
 * result index is paired with the last submitted text. Submit stores the search text and searches
 * forward from the current spine index. Next and previous reuse that text and start from the first
 * or last of the linked indexes the book returns for the current spine index and orientation.
 * Dispose detaches the same handlers and clears Parent, after which every public method returns
 * early or does nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxveTec.Models.Data.Books;
using IxveTec.Models.Enums;
using IxveTec.Services.Books;

namespace IxveTec.Presenters.Reader.Impl
{
    internal class TextSearchHandler: IDisposable
    {

        /// <summary>
        /// Supplies the reading position, book, orientation and search service this handler needs,
        /// and receives the service's start, stop and result notifications.
        /// </summary>
        public interface IParent
        {
            int CurrentSpineIndex { get; }
            BaseBookEntry Book { get; }
            IBookTextSearchService _bookTextSearchService { get; }
            BookContentPageVariantsEnum ScreenOrientationVariant { get;  }
            void OnTextSearchServiceStop();

            void OnTextSearchServiceStart();

            void OnTextSearchServiceResult(string text, int result);
        }

        public IParent Parent { get; private set; }

        /// <summary>
        /// The last text passed to submit. It stays null until then, which makes next and previous
        /// do nothing.
        /// </summary>
        private string SearchText = null;

        public TextSearchHandler(IParent parent)
        {
            Parent = parent;
            Parent._bookTextSearchService.OnSearchResult += OnSearchServiceResult;
            Parent._bookTextSearchService.OnSearchStart += Parent.OnTextSearchServiceStart;
            Parent._bookTextSearchService.OnSearchStop += Parent.OnTextSearchServiceStop;
        }

        private void OnSearchServiceResult(int index)
        {
            Parent.OnTextSearchServiceResult(SearchText, index);
        }

        public void OnTextSearchNavigateNext()
        {
            if(Parent== null || Parent.CurrentSpineIndex < 0 || SearchText == null) {
                return;
            }
            List<int> valiants = Parent.Book?.GetLinkedValiantsIndexes(Parent.CurrentSpineIndex, Parent.ScreenOrientationVariant) ?? new List<int>();
            // With a null book or no linked indexes, the search starts from index 0. For example,
            // indexes [4, 5] start a next search at 4 and a previous search at 5.
            int startSearchIndex = valiants.Count == 0 ? 0 : valiants.FirstOrDefault();
            Parent._bookTextSearchService.StartSearch(startSearchIndex, SearchText, Parent.ScreenOrientationVariant, TextSearchDirectionEnum.forwardFromNext);
        }

        public void OnTextSearchNavigatePrevious()
        {
            if (Parent == null || Parent.CurrentSpineIndex < 0 || SearchText == null)
            {
                return;
            }
            List<int> valiants = Parent.Book?.GetLinkedValiantsIndexes(Parent.CurrentSpineIndex, Parent.ScreenOrientationVariant) ?? new List<int>();
            int startSearchIndex = valiants.Count == 0 ? 0 : valiants.LastOrDefault();
            Parent._bookTextSearchService.StartSearch(startSearchIndex, SearchText, Parent.ScreenOrientationVariant, TextSearchDirectionEnum.backwardFromPrevious);
        }

        public void OnTextSearchSubmit(string text)
        {
            // A negative spine index or null text returns before SearchText is touched, so the
            // earlier search text stays in use.
            if (Parent == null || Parent.CurrentSpineIndex < 0 || text == null)
            {
                return;
            }
            SearchText = text;
            Parent._bookTextSearchService.StartSearch(Parent.CurrentSpineIndex, text, Parent.ScreenOrientationVariant, TextSearchDirectionEnum.forwardFromCurrent);
        }

        public void StopTextSearchService()
        {
            Parent?._bookTextSearchService?.Stop();
        }

        public void Dispose()
        {
            // Unsubscribing needs the same Parent whose methods were added, so it happens before
            // Parent is cleared; a second call returns at this check.
            if(Parent == null)
            {
                return;
            }
            
            Parent._bookTextSearchService.OnSearchResult -= OnSearchServiceResult;
            Parent._bookTextSearchService.OnSearchStart -= Parent.OnTextSearchServiceStart;
            Parent._bookTextSearchService.OnSearchStop -= Parent.OnTextSearchServiceStop;
            Parent = null;
        }
    }
}
