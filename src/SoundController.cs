using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The voice lines of one voice. Each source has a VoiceOver and a CaptionItem on its object.
/// </summary>
[System.Serializable]
public class Voice {
    public AudioSource mouth, food, mmm, takeSelfie, letsMake, secret, accSet;
    public AudioSource[] life, photosession;

    public IEnumerable<AudioSource> All {
        get { return life.Concat(photosession).Concat(new[] { mouth, food, mmm, takeSelfie, letsMake, secret, accSet }); }
    }
}

/// <summary>
/// Plays the sound effects by clip name and the voice lines of the chosen voice.
/// </summary>
public class SoundController : MonoBehaviour {
    public static SoundController Instance;

    public AudioSource effects;
    public AudioClip[] clips;
    /// <summary>
    /// The two voices; their life clips' names end in JM1 and CN1.
    /// </summary>
    public Voice[] voices;

    private Voice _voice;

    /// <summary>
    /// On unless turned off; saved.
    /// </summary>
    public static bool Sound {
        get { return PlayerPrefsExt.GetInt("Sound", 1) == 1; }
        set { PlayerPrefsExt.SetInt("Sound", value ? 1 : 0); }
    }

    IEnumerable<AudioSource> Sources {
        get { return voices.SelectMany(v => v.All).Concat(new[] { effects }); }
    }

    void Awake() {
        Instance = this;
        UpdateSound();
    }

    /// <summary>
    /// Sound off mutes every source.
    /// </summary>
    public void UpdateSound() {
        foreach (var s in Sources) {
            s.mute = !Sound;
        }
    }

    public void Play(string name) {
        effects.PlayOneShot(System.Array.Find(clips, c => c.name == name));
    }

    /// <summary>
    /// Pauses or resumes every playing source.
    /// </summary>
    public void Pause(bool pause) {
        foreach (var s in Sources) {
            if (pause) s.Pause(); else s.UnPause();
        }
    }

    /// <summary>
    /// Picks the voice for the next bear's lines at random.
    /// </summary>
    public void SetVoiceover() {
        _voice = voices[Random.Range(0, voices.Length)];
    }

    public void PlayMouth() { PlayVoice(_voice.mouth); }
    public void PlayLife(int i) { PlayVoice(_voice.life[i]); }
    public AudioClip GetLifeClip(int i) { return _voice.life[i].clip; }
    public void PlayFood() { PlayVoice(_voice.food); }
    public void PlayMMM() { PlayVoice(_voice.mmm); }
    public void PlayPhotosession(int i) { PlayVoice(_voice.photosession[i]); }
    public void PlayTakeSelfie() { PlayVoice(_voice.takeSelfie); }
    public void PlayLetsMake() { PlayVoice(_voice.letsMake); }
    public void PlaySecret() { PlayVoice(_voice.secret); }
    public float GetSecretClipLength() { return _voice.secret.clip.length; }
    public void PlayAccSet() { PlayVoice(_voice.accSet); }

    /// <summary>
    /// Plays the line, moves the bear's mouth to it and shows its caption for the clip's length.
    /// </summary>
    void PlayVoice(AudioSource source) {
        source.Play();
        source.GetComponent<VoiceOver>().Play();
        source.GetComponent<CaptionItem>().Show(source.clip.length);
    }
}
