/*
 * Pause and settings menu. Create blurs the scene, blocks input, spawns the menu prefab and wires
 * its buttons. The main view offers resume, settings and exit. Settings hides those and shows one
 * sound toggle, one music toggle and a back button, with the toggles set from PlayerPrefs. Each
 * toggle writes its PlayerPrefs key, swaps the visible button and updates the AudioManager. In
 * scene 0 the menu opens straight into settings.
 */
using Managers.Audio;
using UnityEngine;

public class GameMenu : MonoBehaviour
{

    #region Button

    public GuiButton ResumeButton;
    public GuiButton SettingsButton;
    public GuiButton ExitButton;
    public GuiButton SoundFxOn;
    public GuiButton SoundFxOff;
    public GuiButton MusicOn;
    public GuiButton MusicOff;
    public GuiButton Back;

	public AnimationClip EndAnimation;
    #endregion

    private static GameMenu _instance;

    public static GameMenu Instance
    {
        get { return _instance; }
    }

    void OnDestroy()
    {
        ResumeButton.OnClickAction -= OnResumeClick;
        SettingsButton.OnClickAction -= OnSettingsClick;
        ExitButton.OnClickAction -= OnExitClick;
    }


    public static void Create()
    {
        GameManager.Instance.SetBlurOn();
        var newMenu = Instantiate(GameManager.Instance.GMenu) as GameMenu;
        InputSystem.Instance.CanInput = false;
        if (newMenu != null)
        {
            newMenu.Init();
            _instance = newMenu;
        }
            
    }

    public void Init()
    {
        ResumeButton.OnClickAction += OnResumeClick;
        SettingsButton.OnClickAction += OnSettingsClick;
        ExitButton.OnClickAction += OnExitClick;
        MusicOn.OnClickAction += OnMusicClick;
        MusicOff.OnClickAction += OnMusicOffClick;
        SoundFxOn.OnClickAction += OnSoundFxClick;
        SoundFxOff.OnClickAction += OnSoundFxOffClick;
        Back.OnClickAction += OnBackClick;
        if (Application.loadedLevel < 1)
        {
            // OnBackClick is already bound to the original Back button, so from here on the social
            // settings button is the one shown and hidden. The menu is also moved down 0.3 units.
            Back = SocialButtons.Instance.SettingButton;
            OnSettingsClick();
            var pos = transform.position;
            pos.y -= 0.3f;
            transform.position = pos;
            
        }
    }

    private void OnResumeClick()
    {
		// Blur and input are restored at once while the closing animation plays.
		GetComponent<Animation>().Play(EndAnimation.name);
        GameManager.Instance.SetBlurOff();
        InputSystem.Instance.CanInput = true;
    }

    private void OnSettingsClick()
    {
        SettingsButton.gameObject.SetActive(false);
        ResumeButton.gameObject.SetActive(false);
        ExitButton.gameObject.SetActive(false);

        // A stored 0, which is also GetInt's default for a missing key, means enabled and shows
        // the On button; any other value shows the Off button.
        int soundFxOn = PlayerPrefs.GetInt("SoundFx");
        int musicOn = PlayerPrefs.GetInt("Music");

        if (soundFxOn == 0)
        {
            SoundFxOff.gameObject.SetActive(false);
            SoundFxOn.gameObject.SetActive(true);
        }
        else
        {
            SoundFxOn.gameObject.SetActive(false);
            SoundFxOff.gameObject.SetActive(true);
        }
        if (musicOn == 0)
        {
            MusicOff.gameObject.SetActive(false);
            MusicOn.gameObject.SetActive(true);
        }
        else
        {
            MusicOn.gameObject.SetActive(false);
            MusicOff.gameObject.SetActive(true);
        }
        Back.gameObject.SetActive(true);

    }

    private void DestroyPopup()
    {
        Destroy(gameObject);
    }

    private void OnExitClick()
    {
        // In scene 0, exit only closes the menu; elsewhere it loads scene 1.
        if (Application.loadedLevel < 1)
        {
            Destroy(gameObject);
            return;
        }
        Application.LoadLevel(1);
    }

    private void OnBackClick()
    {
        // Restores the main view and hides every settings control, including whichever button Back
        // now refers to.
        SettingsButton.gameObject.SetActive(true);
        ResumeButton.gameObject.SetActive(true);
        ExitButton.gameObject.SetActive(true);
        MusicOn.gameObject.SetActive(false);
        MusicOff.gameObject.SetActive(false);
        SoundFxOn.gameObject.SetActive(false);
        SoundFxOff.gameObject.SetActive(false);
        Back.gameObject.SetActive(false);
    }

    #region SoundFx&Music

    /// <summary>
    /// The On button turns music off: it stores 1 and swaps to the Off button, whose handler stores
    /// 0 and turns music back on.
    /// </summary>
    private void OnMusicClick()
    {
        PlayerPrefs.SetInt("Music", 1);
        MusicOn.gameObject.SetActive(false);
        MusicOff.gameObject.SetActive(true);
        AudioManager.Instance.MusicEnable = false;
    }

    private void OnMusicOffClick()
    {
        PlayerPrefs.SetInt("Music", 0);
        MusicOn.gameObject.SetActive(true);
        MusicOff.gameObject.SetActive(false);
        AudioManager.Instance.MusicEnable = true;
    }

    private void OnSoundFxClick()
    {
        // Sound effects use the same mapping as music: a stored 1 means off.
        PlayerPrefs.SetInt("SoundFx", 1);
        SoundFxOn.gameObject.SetActive(false);
        SoundFxOff.gameObject.SetActive(true);
        AudioManager.Instance.SoundsEnable = false;
    }

    private void OnSoundFxOffClick()
    {
        PlayerPrefs.SetInt("SoundFx", 0);
        SoundFxOn.gameObject.SetActive(true);
        SoundFxOff.gameObject.SetActive(false);
        AudioManager.Instance.SoundsEnable = true;
    }
    #endregion
}
