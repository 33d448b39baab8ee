/*
 * Checks whether a course has a valid activation, and separately validates it.
 */
namespace IxveTec.Providers
{
    public interface ICourseLicenseProvider
    {
        bool IsCourseHasValidActivation(string courseId);
        void ValidateCourceActivation(string courseId);
    }
}
