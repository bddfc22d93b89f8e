using System;
using UnityEngine;

namespace AudienceNetwork
{
    /// <summary>
    /// Delegate for rewarded video ad success display event.
    /// </summary>
    public delegate void FBRewardedVideoAdBridgeCallback();

    /// <summary>
    /// Delegate for rewarded video ad display error event.
    /// </summary>
    public delegate void FBRewardedVideoAdBridgeErrorCallback(string error);

    /// <summary>
    /// The external delegates prepend an int uniqueId to the public callbacks' parameters.
    /// </summary>
    internal delegate void FBRewardedVideoAdBridgeErrorExternalCallback(int uniqueId, string error);

    /// <summary>
    /// Internal delegate used for external bridging.
    /// </summary>
    internal delegate void FBRewardedVideoAdBridgeExternalCallback(int uniqueId);
}
