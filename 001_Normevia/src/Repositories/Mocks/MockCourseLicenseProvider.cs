/*
 * Course license provider that reports every course id as validly activated, with a validation
 * method that does nothing, so no course is ever rejected.
 */
using IxveTec.Models.Data;
using IxveTec.Models.Data.Books;
using IxveTec.Providers;
using IxveTec.Presenters;

namespace Normevia.Repositories.Mocks
{
    public class MockCourseLicenseProvider : ICourseLicenseProvider
    {
        public bool IsCourseHasValidActivation(string courseId)
        {
            return true;
        }

        public void ValidateCourceActivation(string courseId)
        {
        }
    }
}
