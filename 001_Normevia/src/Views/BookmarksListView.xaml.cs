/*
 * Code-behind for the bookmarks list page. It builds its markup and supplies a
 * BookmarksListViewModel obtained by Resolve. The parameterless constructor passes null arguments.
 */
#nullable disable
using Microsoft.Extensions.DependencyInjection;
using Normevia.Controls;
using Normevia.Resources;
using Normevia.Utils;
using Normevia.ViewModels;

namespace Normevia.Views;

public partial class BookmarksListView : BasePageView
{
    public BookmarksListView(object args) : base(args)
    {
        InitializeComponent();
    }

    public BookmarksListView() : this(null)
    {
    }

    protected override BaseViewModel BuildViewModel()
    {
        return this.Resolve<BookmarksListViewModel>();
    }
}
