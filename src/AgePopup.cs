/*
 * Asks for a birth year and runs the stored callback only for a four-digit year after 1900 that is
 * at least 18 years before the current year, comparing years only. Otherwise the popup closes and
 * plays the Error animation.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

public class AgePopup : MonoBehaviour
{
    public Animator animator;
    public InputField input;
    private Action _callback;

    private int _birthYear;

    public void Open(Action callback)
    {
        input.text = string.Empty;
        _callback = callback;
        _birthYear = 0;
    }

    public void Close()
    {
        Destroy(this.gameObject);
    }

    public void Play()
    {
        var currentYear = DateTime.UtcNow.Year;
        var yearLength = _birthYear.ToString().Length;

        if (yearLength == 4 && _birthYear > 1900 && currentYear - _birthYear >= 18)
        {
            Continue();
        }
        else
        {
            Close();
            animator.Play("Error");
        }
    }

    public void SubmitAge(Text label)
    {
        if (String.IsNullOrEmpty(label.text))
        {
            _birthYear = 0;
        }
        else
        {
            // int.Parse throws FormatException for text that is not digits and OverflowException
            // for numbers too large for an int.
            _birthYear = int.Parse(label.text);
        }
    }

    void Continue()
    {
        _callback();
        Close();
    }
}
