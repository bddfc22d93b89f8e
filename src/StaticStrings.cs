/*
 * Shared keys for PlayerPrefs and a fade time. The fields are static but not readonly, so any code
 * can reassign them.
 */
using UnityEngine;

public static class StaticStrings
{
	public static string SHAKE = "Shake";
	public static float timeFade = 0.2f;
	public static string MUSIC = "MusicVolume";
	public static string SOUND = "SoundVolume";
	public static string HIGHSCORE = "hs_";
	public static string WAKEUP = "WakeUp";
	public static string VIBRATION = "Vibration";
	public static string RATED = "HaveRated";
	public static string CONTINUE = "continueMode";
	public static string TOPLEVEL = "topLevel";
	public static string BESTSCORE = "bestScore";
	public static string HAVEHELP = "HaveHelp";
}
