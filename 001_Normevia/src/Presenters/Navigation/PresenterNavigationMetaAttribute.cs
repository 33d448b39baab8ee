/*
 * Attribute that marks a class, at most once, with a navigation page tag and a modal flag; both
 * values are set only by the constructor.
 */
using IxveTec.Presenters.Navigation;

namespace Normevia.Presenters.Navigation
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    internal class PresenterNavigationMetaAttribute : Attribute
    {
        public NavigationPagesEnum Tag { get; private set; }
        public bool ShowModal { get; private set; }

        /// <summary>
        /// Omitting showModal leaves ShowModal false.
        /// </summary>
        public PresenterNavigationMetaAttribute(NavigationPagesEnum tag, bool showModal = false)
        {
            this.Tag = tag;
            this.ShowModal = showModal;
        }
    }
}
