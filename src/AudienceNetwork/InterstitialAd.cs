using System;
using UnityEngine;

namespace AudienceNetwork
{
    /// <summary>
    /// Delegate for interstitial ad display success.
    /// </summary>
    public delegate void FBInterstitialAdBridgeCallback();

    /// <summary>
    /// Delegate for interstitial ad display error event.
    /// </summary>
    public delegate void FBInterstitialAdBridgeErrorCallback(string error);

    /// <summary>
    /// Like the public callbacks, but each external variant first takes an int uniqueId.
    /// </summary>
    internal delegate void FBInterstitialAdBridgeErrorExternalCallback(int uniqueId, string error);

    /// <summary>
    /// Internal delegate used for external bridging.
    /// </summary>
    internal delegate void FBInterstitialAdBridgeExternalCallback(int uniqueId);
}
