/*
 * Popup dialogs awaited for one text entry or a pair of optional dates.
 */
using System;
using System.Threading.Tasks;

namespace Normevia.Dialogs;

public interface ICommonPopupDialogs {
    Task<string> ShowTextInputDialog(string title, string placeholder, string initText);

    Task<Tuple<DateTime?, DateTime?>> ShowDateRangeDialog(string title);
}
