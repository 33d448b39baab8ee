/*
 * Copies the book and owner fields of a briefcase request into a new briefcase table row; any
 * other fields of the row keep their defaults.
 */
using IxveTec.Interactors.Briefcase;
using IxveTec.Models.Database.AppDatabase;

namespace IxveTec.Mappers.Database
{
    public static class BriefcaseTableModelMapper
    {
        public static BriefcaseTable Map(SetToBriefcaseUseCase.Params @params)
        {
            return new BriefcaseTable()
            {
                Author = @params.Author,
                BookId = @params.BookId,
                CourseId = @params.CourseId,
                Description = @params.Description,
                OwnerProfileId = @params.OwnerProfileId,
                Title = @params.Title,
            };
        }
    }
}
