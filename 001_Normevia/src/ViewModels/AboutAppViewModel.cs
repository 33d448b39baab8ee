/*
 * Builds a two-line version text once, in the constructor, from the package name and the app's
 * version and build strings, and exposes it through Version for binding. Initialize has nothing to
 * do.
 */
using System.Text;
using IxveTec.Presenters.Navigation;

using AppInfo = Microsoft.Maui.ApplicationModel.AppInfo;

namespace Normevia.ViewModels
{
    public class AboutAppViewModel : BaseViewModel
    {
        private string _version = null;

        public string Version { get => _version; set { _version = value; SetPropertyChanged(); } }

        public AboutAppViewModel(IPageNavigation navigation) : base(navigation)
        {
            // The result has the shape "<package>\n<version label> <version>, <build label>
            // <build>". The labels come from the resource strings.
            var version = new StringBuilder();
            version.Append(AppInfo.Current.PackageName);
            version.Append("\n");
            version.Append(Resources.Strings.AboutAppViewVersionLabel);
            version.Append(" ");
            version.Append(AppInfo.Current.VersionString);
            version.Append(", ");
            version.Append(Resources.Strings.AboutAppViewBuildLabel);
            version.Append(" ");
            version.Append(AppInfo.Current.BuildString);

            Version = version.ToString();
        }

        public override void Initialize()
        {
        }
    }
}
