/*
 * Records errors and named events with string key-value data, and has a separate Initialize call.
 */
using System;
using System.Collections.Generic;

namespace IxveTec.Services.Tracking
{
    public interface ITrackingService
    {
        void TrackError(Exception error, Dictionary<String, String> data);
        void TrackEvent(String key, Dictionary<String, String> data);
        void Initialize();
    }
}
