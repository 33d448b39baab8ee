/*
 * User profile built from the web service response, with the user's classes, schools and courses
 * converted to local models.
 */
using IxveTec.Models.Web;
using IxveTec.Models.Web.NormeviaWebService.V1;
using System.Linq;

namespace IxveTec.Models.Data
{
    public class UserModel
    {
        public string Id { get; set; }
        public string MoodleId { get; set; }
        public string UserLogin { get; set; }
        public string UserName { get; set; }
        public string Email { get; set; }
        public string Surname { get; set; }
        public string Patronymic { get; set; }
        public int? CustomerId { get; set; }
        /// <summary>
        /// CreateFromWebModel never sets this, so it stays null unless assigned elsewhere.
        /// </summary>
        public string Password { get; set; }
        public ClassListItemModel[] ClassList { get; set; }
        public SchoolListItemModel[] SchoolList { get; set; }
        /// <summary>
        /// Still filled by CreateFromWebModel, but marked obsolete.
        /// </summary>
        [System.Obsolete("Замещено IBookIndexRepository")]
        public CousesListItemModel[] AvailableCoursesList { get; set; }
        public static UserModel CreateFromWebModel(Web.NormeviaWebService.V1.UserProfileResponse model)
        {
            // Each null collection in the response becomes an empty array, so callers can
            // enumerate ClassList, SchoolList and AvailableCoursesList without null checks.
            // Classes and schools go through their model's CreateFromWebModel. Each course maps Id
            // to BookId and Title to Name, and copies the URLs, author and description; CourseId
            // is kept separate from BookId.
            return new UserModel()
            {
                Id = model.Id,
                UserLogin = model.Login,
                UserName = model.UserName,
                MoodleId = model.MoodleId,
                Email = model.Email,
                Surname = model.Surname,
                Patronymic = model.Patronymic,
                CustomerId = model.CustomerId,
                ClassList = model.Classes == null ? new ClassListItemModel[0] : model.Classes.Select(item => ClassListItemModel.CreateFromWebModel(item)).ToArray(),
                SchoolList = model.Schools == null ? new SchoolListItemModel[0] : model.Schools.Select(item => SchoolListItemModel.CreateFromWebModel(item)).ToArray(),
                AvailableCoursesList = model.Courses == null ? new CousesListItemModel[0] : model.Courses.Select(item => new CousesListItemModel()
                {
                    CourseId = item.CourseId,
                    BookId = item.Id,
                    Name = item.Title,
                    Author = item.Author,
                    Description = item.Description,
                    CoverUrl = item.CoverUrl,
                    ArchiveUrl = item.ArchiveUrl,
                    BookStoreUrl = item.BookStoreUrl,
                }).ToArray(),
            };
        }
    }
}
