/*
 * Same book-list view as the bookshelf one, except that its view model is a BriefcaseViewModel
 * obtained through Resolve.
 */
#nullable disable
using Normevia.Utils;
using Normevia.ViewModels;

namespace Normevia.Views;

public class BriefcaseView : BasicBookListView
{
    public BriefcaseView(object args) : base(args)
    {
    }
    
    /// <summary>
    /// Parameterless form hands null to the base as args.
    /// </summary>
    public BriefcaseView() : this(null)
    {
    }

    protected override BaseViewModel BuildViewModel()
    {
        return this.Resolve<BriefcaseViewModel>();
    }
}
