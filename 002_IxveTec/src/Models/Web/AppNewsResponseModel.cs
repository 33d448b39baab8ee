/*
 * Carries an optional array of app version entries from a news response.
 */
namespace IxveTec.Models.Web
{
    public class AppNewsResponseModel
    {
        public AppNewsVersionsListItem[]? CurrentAppVersions { get; set; }
    }
}
