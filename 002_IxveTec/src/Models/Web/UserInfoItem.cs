/*
 * Empty class with no fields, returned by IWebApiMoodle.GetUserInfo.
 */
namespace IxveTec.Models.Web
{
    public class UserInfoItem
    {
    }
}
