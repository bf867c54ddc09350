/*
 * Connects a settings panel to the stored audio options. Start copies the saved music and sound
 * flags into the two toggles, and mutes Audio when sound is off. The settings button shows or
 * hides PanelShow. Each toggle handler applies its new value and passes any exception to
 * ExceptionManager.
 */
using System;
using UnityEngine;
using com.melnezo.garvibex.core.share;
using com.melnezo.garvibex.unity.app;
using com.melnezo.garvibex.unity.common;

public class SettingController : MonoBehaviour
{

    public GameObject PanelShow;
    public UIToggle TogleMusic;
    public UIToggle TogleSound;
    public AudioSource Audio;
    /// <summary>
    /// Tracks whether the panel is shown. Start sets it to false whether or not PanelShow begins
    /// active, so the first click always calls SetActive(true).
    /// </summary>
    private bool _showpanel;
  
    // Use this for initialization
    void Start()
    {
        _showpanel = false;
        TogleMusic.value = Options.isBGMusicOn();
        bool soundOn = Options.isSimpleSoundOn();
        TogleSound.value = soundOn;
        if (Audio != null)
        {
            Audio.mute = !soundOn;
        }
    }
    public void OnbuttonSetingClicked()
    {
        PanelShow.SetActive(!_showpanel);
        _showpanel = !_showpanel;
    }
    public void OnButtonMusicClick()
    {
        try
        {
            AppView.ChangeAudioState(TogleMusic.value);
        }
        catch (Exception ex) { ExceptionManager.ProcessException(ex); }
    }
    public void OnButtonMusicSounds()
    {
        try
        {
            var soundOnOff = TogleSound.value;
            Options.setSimpleSoundOnOff(soundOnOff);
            Audio.mute = !soundOnOff;
        }
        catch (Exception ex) { ExceptionManager.ProcessException(ex); }
    }
}
