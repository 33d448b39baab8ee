/*
 * Maps the JSON keys activatedOn and activationPeriod, through Newtonsoft.Json attributes, onto an
 * activation DateTime and an integer period.
 */
namespace IxveTec.Models.Web
{
    using System;
    using Newtonsoft.Json;

    public class CheckCourseActivationResponse
    {
        [JsonProperty("activatedOn")]
        public DateTime ActivatedOn { get; set; }

        [JsonProperty("activationPeriod")]
        public int ActivationPeriod { get; set; }
    }
}
