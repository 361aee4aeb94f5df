/*
 * Drives a switch that shows either the sound setting or an int stored in PlayerPrefsExt under
 * key, where 1 means on. Clicks and resets write the value, and then UpdateState moves the knob,
 * recolors the background and sends message by name through SettingsController.Instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleBehaviour : MonoBehaviour
{
    public bool sound;
    public string message;
    public Image bg;
    public Transform circle;
    public string key;
    public bool defaultValue;

    float onPosition = 27;
    float offPosition = -27;

    Color onColor = new Color(0, 86.0f / 255, 162.0f / 255);
    Color offColor = new Color(137.0f / 255, 137.0f / 255, 137.0f / 255);

    public void OnClick()
    {
        if (sound)
        {
            SoundController.Sound = !SoundController.Sound;
        }
        else
        {
            // Writes the inverse of the current value: on stores 0, off stores 1.
            PlayerPrefsExt.SetInt(key, GetValue() ? 0 : 1);
        }

        UpdateState();
    }

    public void SetToDefault()
    {
        if (sound)
        {
            SoundController.Sound = true;
        }
        else
        {
            PlayerPrefsExt.SetInt(key, defaultValue ? 1 : 0);
        }
        UpdateState();
    }

    public void UpdateState()
    {
        Setup();
        SettingsController.Instance.SendMessage(message);
    }

    public void Setup()
    {
        bool value = GetValue();

        circle.transform.localPosition = new Vector3(value ? onPosition : offPosition, 0, 0);
        bg.color = value ? onColor : offColor;
    }

    bool GetValue()
    {
        if (sound)
        {
            return SoundController.Sound;
        }
        else
        {
            // Any stored value other than 1 reads as off; an absent key yields defaultValue.
            return PlayerPrefsExt.GetInt(key, defaultValue ? 1 : 0) == 1;
        }
    }
}
