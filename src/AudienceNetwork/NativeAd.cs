using System;
using UnityEngine;

namespace AudienceNetwork
{
    /// <summary>
    /// Delegate for native ad display success callback.
    /// </summary>
    public delegate void FBNativeAdBridgeCallback();

    /// <summary>
    /// Delegate for native ad display failure callback.
    /// </summary>
    public delegate void FBNativeAdBridgeErrorCallback(string error);

    /// <summary>
    /// The external forms add a leading int uniqueId to the public signatures.
    /// </summary>
    internal delegate void FBNativeAdBridgeErrorExternalCallback(int uniqueId, string error);

    /// <summary>
    /// Internal delegate used for external bridging.
    /// </summary>
    internal delegate void FBNativeAdBridgeExternalCallback(int uniqueId);
}
