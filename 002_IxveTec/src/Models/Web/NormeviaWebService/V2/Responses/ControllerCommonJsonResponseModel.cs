/*
 * V2 response envelope: a payload of type T plus a list of errors.
 */
using System.Collections.Generic;

namespace IxveTec.Models.Web.NormeviaWebService.V2.Responses
{
    public class ControllerCommonJsonResponseModel<T>
    {
        public T Data { get; set; }

        public List<ControllerCommonJsonErrorItem> Errors { get; set; }
    }
}
