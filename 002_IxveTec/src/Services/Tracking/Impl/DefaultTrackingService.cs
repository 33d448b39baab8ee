/*
 * Initialize does nothing, TrackError forwards to TrackEvent with the exception's ToString text as
 * key (null for a null exception), and TrackEvent serializes the data dictionary to JSON.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace IxveTec.Services.Tracking.Impl
{
    public class DefaultTrackingService : ITrackingService
    {
        public DefaultTrackingService()
        {
        }

        public void Initialize()
        {
        }

        public void TrackError(Exception error, Dictionary<string, string> data)
        {
            TrackEvent(error?.ToString(), data);
        }

        public void TrackEvent(string key, Dictionary<string, string> data)
        {
            var jsonData = JsonConvert.SerializeObject(data);
        }
    }
}
