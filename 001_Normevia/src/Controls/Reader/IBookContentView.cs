/*
 * Contract for a view that holds a book content view model.
 */
using Normevia.ViewModels;

namespace Normevia.Controls.Reader;

public interface IBookContentView
{
    IBookContentViewModel ViewModel { get; set; }
}
