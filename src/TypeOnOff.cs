using UnityEngine;

/// <summary>
/// Settings that can be toggled; five match key names in StaticStrings.
/// </summary>
public enum TypeOnOff {Music, Sound, WakeUp, Shake, Vibration, Mute};
