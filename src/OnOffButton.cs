/*
 * Drives a two-state toggle button for one setting, picked by type: music, sound, keep-awake,
 * shake, vibration or mute. Start reads the current state once, from SoundManager volumes or
 * PlayerPrefs, and picks the on or off sprite. ChangeStatus flips the setting, updates the sprite,
 * and saves the new state or passes it on. For the PlayerPrefs-backed types and Mute, statusOnOff
 * carries the state between calls, so ChangeStatus relies on Start having run first.
 */
using UnityEngine;
using UnityEngine.UI;

public class OnOffButton : MonoBehaviour {
    public TypeOnOff type;
    public Image OnOff;
    public Sprite onStatus;
    public Sprite offStatus;
    /// <summary>
    /// 1 means on and 0 off. It is set only for WakeUp, Shake, Vibration and Mute; Music and Sound
    /// read SoundManager volumes directly.
    /// </summary>
    public int statusOnOff;
	// Use this for initialization
	void Start () {
        CheckStatus();
	}
    void CheckStatus()
    {
        switch (type)
        {
            case TypeOnOff.Music:
                // Music and Sound leave the sprite unchanged when no SoundManager exists; Mute
                // below has no such check.
                if(SoundManager.instance !=null)
                OnOff.sprite = SoundManager.instance.volumeMusic > 0 ? onStatus : offStatus;
                break;
            case TypeOnOff.Sound:
                if (SoundManager.instance != null)
                    OnOff.sprite = SoundManager.instance.volumeSound > 0 ? onStatus : offStatus;
                break;
            case TypeOnOff.WakeUp:
                // Keep-awake defaults to off (0), while Shake and Vibration default to on (1) when
                // the key is absent. wakeupEvent runs here as well, so a saved choice takes effect
                // as soon as the button starts.
                statusOnOff = PlayerPrefs.GetInt(StaticStrings.WAKEUP, 0);
                OnOff.sprite = statusOnOff == 1 ? onStatus : offStatus;
                wakeupEvent();
                break;
            case TypeOnOff.Shake:
                statusOnOff = PlayerPrefs.GetInt(StaticStrings.SHAKE, 1);
                OnOff.sprite = statusOnOff == 1 ? onStatus : offStatus;
                break;
            case TypeOnOff.Vibration:
                statusOnOff = PlayerPrefs.GetInt(StaticStrings.VIBRATION, 1);
                OnOff.sprite = statusOnOff == 1 ? onStatus : offStatus;
                break;
            case TypeOnOff.Mute:
                // Mute shows on when either volume is above zero; only both at zero reads as off.
                statusOnOff = SoundManager.instance.volumeMusic > 0 || SoundManager.instance.volumeSound > 0 ? 1 : 0;
                OnOff.sprite = statusOnOff == 1 ? onStatus : offStatus;
                break;
        }
    }
    public void ChangeStatus()
    {
        switch (type)
        {
            case TypeOnOff.Music:
                // SoundManager owns this toggle, so the sprite is derived from the resulting
                // volume rather than from a local flag.
                SoundManager.instance.OnOffMusic();
                OnOff.sprite = SoundManager.instance.volumeMusic > 0 ? onStatus : offStatus;
                break;
            case TypeOnOff.Sound:
                SoundManager.instance.OnOffSound();
                OnOff.sprite = SoundManager.instance.volumeSound > 0 ? onStatus : offStatus;
                break;
            case TypeOnOff.WakeUp:
                SoundManager.instance.clickedSound();
                // Flips between 1 and 0: a 1 becomes 0, the sprite switches to offStatus, and 0 is
                // saved.
                statusOnOff = statusOnOff == 0 ? 1 : 0;
                OnOff.sprite = statusOnOff == 1 ? onStatus : offStatus;
                PlayerPrefs.SetInt(StaticStrings.WAKEUP, statusOnOff);
                wakeupEvent();
                break;
            case TypeOnOff.Shake:
                SoundManager.instance.clickedSound();
                statusOnOff = statusOnOff == 0 ? 1 : 0;
                OnOff.sprite = statusOnOff == 1 ? onStatus : offStatus;
                PlayerPrefs.SetInt(StaticStrings.SHAKE, statusOnOff);
                break;
            case TypeOnOff.Vibration:
                SoundManager.instance.clickedSound();
                statusOnOff = statusOnOff == 0 ? 1 : 0;
                OnOff.sprite = statusOnOff == 1 ? onStatus : offStatus;
                PlayerPrefs.SetInt(StaticStrings.VIBRATION, statusOnOff);
                break;
            case TypeOnOff.Mute:
                SoundManager.instance.clickedSound();
                statusOnOff = statusOnOff == 0 ? 1 : 0;
                OnOff.sprite = statusOnOff == 1 ? onStatus : offStatus;
                // Mute receives the new 1 or 0, after the sprite has already been switched.
                SoundManager.instance.Mute(statusOnOff);
                break;
        }
    }

    private void wakeupEvent()
    {
        // NeverSleep keeps the display on, and SystemSetting restores the device default.
        if (statusOnOff == 1)
        {
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
        }
        else
        {
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
        }
    }
}
