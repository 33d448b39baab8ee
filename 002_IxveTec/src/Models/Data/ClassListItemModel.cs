/*
 * Converts two web-service class list shapes into one local class model, copying ids and names.
 */
using IxveTec.Models.Web;
using IxveTec.Models.Web.NormeviaWebService.V1;
using System;

namespace IxveTec.Models.Data
{
    public class ClassListItemModel
    {
        public string Id { get; set; }
        public string MoodleId { get; set; }
        public string SchoolId { get; set; }
        public string Name { get; set; }
        public DateTime CreatedOn { get; set; }

        public string ClassNum { get; set; }

        /// <summary>
        /// The web Sid fills SchoolId. TimeCreated passes to the DateTime(long) constructor, which
        /// reads it as ticks. MoodleId stays null here.
        /// </summary>
        public static ClassListItemModel CreateFromWebModel(ClassListItem model)
        {
            return new ClassListItemModel()
            {
                Id = model.Id,
                SchoolId = model.Sid,
                Name = model.Name,
                CreatedOn = new DateTime(model.TimeCreated),
                ClassNum = model.Cnum,
            };
        }
        /// <summary>
        /// Unlike the other overload, this fills MoodleId and leaves ClassNum null.
        /// </summary>
        public static ClassListItemModel CreateFromWebModel(UserClassListItem model)
        {
            return new ClassListItemModel()
            {
                Id = model.Id,
                MoodleId = model.MoodleId,
                SchoolId = model.SchoolId,
                Name = model.Name,
                CreatedOn = new DateTime(model.TimeCreated),
            };
        }
    }
}
