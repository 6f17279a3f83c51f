/*
 * Builds the "auth-user" request body from the device identifier and the local UTC offset. The
 * base GetBody serializes them under the deviceId and utcOffset keys. The overrides below let this
 * request go out with only an internet check, before any user id exists.
 */
using Crossword;
using Services;
using Newtonsoft.Json;
using System;
using UnityEngine;

namespace Models
{
    [Serializable]
    public class AuthRequestModel : RequestModel
    {
        protected override string ModelApi => "auth-user";
        
        [JsonProperty("deviceId")]
        public string DeviceId;

        [JsonProperty("utcOffset")]
        public string UtcOffset;

        public override void ConstructBody()
          
        {
            DeviceId = SystemInfo.deviceUniqueIdentifier;
            UtcOffset = GetUtcOffset();
           
            // Editor runs swap in one fixed identifier, so all editor sessions look like the same
            // device.
            if (Application.isEditor)
            {
				DeviceId = "UnityEditor2";
            }
        }
        
        public override bool IsAuthorizedAndInternetAvailable()
        {
            return _internetManager.CheckInternetConnectionSilent();
        }
        
        /// <summary>
        /// Returns false, and the check above tests only connectivity, because this request doesn't
        /// need the user id.
        /// </summary>
        public override bool IsAuthRequered()
        {
            return false;
        }

        private static string GetUtcOffset()
        {
            return ToHmString(TimeZoneInfo.Local.GetUtcOffset(DateTime.Now));
        }
        
        /// <summary>
        /// Example: an offset of -3:30 is negative, so the result is '-' plus ToHmString(3:30),
        /// giving "-03:30". An offset of +5:45 gives "05:45", with no plus sign.
        /// </summary>
        static string ToHmString(TimeSpan timespan)
        {
            if (timespan.Ticks < 0)
                return '-' + ToHmString(timespan.Negate());
            return ((int)timespan.TotalHours).ToString("00") + ':' + timespan.Minutes.ToString("00");
        }
    }
}
