/*
 * Specializes the shared book-list view by supplying a BriefcaseViewModel, obtained through
 * Resolve, instead of a bookshelf one.
 */
#nullable disable
using Normevia.Utils;
using Normevia.ViewModels;

namespace Normevia.Views;

public class BookshelfView : BasicBookListView
{
    public BookshelfView(object args) : base(args)
    {
    }
    
    /// <summary>
    /// Parameterless form hands null to the base as args.
    /// </summary>
    public BookshelfView() : this(null)
    {
    }

    protected override BaseViewModel BuildViewModel()
    {
        return this.Resolve<BookshelfViewModel>();
    }
}
