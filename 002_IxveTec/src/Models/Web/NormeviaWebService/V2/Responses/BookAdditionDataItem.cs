/*
 * Key, tag and value strings listed in BookItemWebModel.AdditionItems.
 */
namespace IxveTec.Models.Web.NormeviaWebService.V2.Responses
{
    public class BookAdditionDataItem
    {
        public string Key { get; set; }

        public string Tag { get; set; }

        public string Value { get; set; }
    }
}
