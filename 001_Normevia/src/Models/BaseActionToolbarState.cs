/*
 * Toolbar modes; each but none maps to one item in BaseActionToolbarBehavior.
 */
namespace Normevia.Models {
    public enum BaseActionToolbarState {
        none,
        expand,
        delete,
        filter,
        logOut,
        cancel
    }
}
