using System;
using UnityEngine;

namespace AudienceNetwork
{
    /// <summary>
    /// Delegate for banner ad display success event.
    /// </summary>
    public delegate void FBAdViewBridgeCallback();

    /// <summary>
    /// Delegate for banner ad display error event.
    /// </summary>
    public delegate void FBAdViewBridgeErrorCallback(string error);

    /// <summary>
    /// The external variants take an int uniqueId ahead of the public delegates' arguments.
    /// </summary>
    internal delegate void FBAdViewBridgeErrorExternalCallback(int uniqueId, string error);

    /// <summary>
    /// Internal delegate used for external bridging.
    /// </summary>
    internal delegate void FBAdViewBridgeExternalCallback(int uniqueId);
}
