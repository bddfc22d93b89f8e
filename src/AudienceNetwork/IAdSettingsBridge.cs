using UnityEngine;

namespace AudienceNetwork
{
    /// <summary>
    /// Platform-specific AdSettings implementation interface.
    /// </summary>
    internal interface IAdSettingsBridge
    {
        /// <summary>
        /// Adds a test device.
        /// </summary>
        /// <param name="deviceID">Device ID.</param>
        void addTestDevice(string deviceID);

        /// <summary>
        /// Sets the URL prefix.
        /// </summary>
        /// <param name="urlPrefix">URL prefix.</param>
        void setUrlPrefix(string urlPrefix);
    }
}
