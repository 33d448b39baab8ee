/*
 * Start page view contract; adds nothing to IBaseNormeviaView.
 */
namespace IxveTec.Views.StartPage
{
    public interface IStartPageView : IBaseNormeviaView
    {
    }
}
