/*
 * User profile from the V1 web service JSON, with the user's classes, schools and courses nested
 * as arrays of UserClassListItem, SchoolListItem and UserCourseListItem from this namespace.
 * Newtonsoft.Json fills each property from the key named in its JsonProperty attribute, and a
 * missing key leaves the property at its default.
 */
using Newtonsoft.Json;

namespace IxveTec.Models.Web.NormeviaWebService.V1
{
    public class UserProfileResponse
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("moodleId")]
        public string MoodleId { get; set; }

        [JsonProperty("login")]
        public string Login { get; set; }

        [JsonProperty("userName")]
        public string UserName { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("surname")]
        public string Surname { get; set; }

        [JsonProperty("patronymic")]
        public string Patronymic { get; set; }

        /// <summary>
        /// Nullable, so a profile with no customerId, or with null, reads as null rather than 0.
        /// </summary>
        [JsonProperty("customerId")]
        public int? CustomerId { get; set; }

        [JsonProperty("classes")]
        public UserClassListItem[] Classes { get; set; }

        [JsonProperty("schools")]
        public SchoolListItem[] Schools { get; set; }

        [JsonProperty("courses")]
        public UserCourseListItem[] Courses { get; set; }
    }

    /// <summary>
    /// One course in the profile. Every field, the cover, archive and store URLs included, is a
    /// string.
    /// </summary>
    public class UserCourseListItem
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("courseId")]
        public string CourseId { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("author")]
        public string Author { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("coverUrl")]
        public string CoverUrl { get; set; }

        [JsonProperty("archiveUrl")]
        public string ArchiveUrl { get; set; }

        [JsonProperty("bookStoreUrl")]
        public string BookStoreUrl { get; set; }
    }
}
