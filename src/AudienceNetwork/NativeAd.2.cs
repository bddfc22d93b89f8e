using System;
using UnityEngine;

namespace AudienceNetwork
{
    /// <summary>
    /// Delegate which is called when an ad is successfully validated.
    /// Use this delegate to take action in your app when the Native ad is successfully validated.
    /// </summary>
    /// <param name="success">Denotes if validation was successful.</param>
    public delegate void FBNativeAdHandlerValidationCallback(bool success);
}
