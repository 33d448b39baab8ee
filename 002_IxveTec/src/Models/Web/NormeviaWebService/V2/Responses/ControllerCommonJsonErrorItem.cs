/*
 * One error in a V2 response: a code and a message.
 */
namespace IxveTec.Models.Web.NormeviaWebService.V2.Responses
{
    public class ControllerCommonJsonErrorItem
    {
        public string Code { get; set; }

        public string Message { get; set; }
    }
}
