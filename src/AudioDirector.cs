/*
 * Keeps one persistent audio object that owns a sound-effect source and a music source. Music
 * changes go through a fade: PlayMusic or StopMusic only set the pending track and a fade flag.
 * Update then lowers the music volume each frame until it reaches zero, and either loads the next
 * clip from Resources or stops. Sound effects are skipped when the effect volume is under 0.004,
 * and PlaySound also throttles repeats of the same clip.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioDirector : MonoBehaviour
{
    public static AudioDirector current;
    /// <summary>
    /// Time.time of the last play for each clip name, used by PlaySound to drop repeats within
    /// limit seconds.
    /// </summary>
    public Dictionary<string, float> lastPlayed;

    public AudioClip boomSound;
    public AudioClip clickSound;
    public AudioClip cashSound;
    public AudioClip tapSound;
    public AudioClip enchantSound;
    public AudioClip countdownBoomSound;
    public AudioClip reaperSound;
    public AudioClip runestart;
    public AudioClip powerupSound;

    public AudioSource audSource;
    public AudioSource musSource;
    public AudioClip skillStart;

    private bool fader;
    private bool musicLoop;
    public float limit = 0.05f;
    /// <summary>
    /// Scales every requested music volume, so a setting of 1 plays at 0.3.
    /// </summary>
    private float maxMusicMult = 0.3f;
    string nextMusic = string.Empty;
    string currentMusic = string.Empty;


    /// <summary>
    /// The first instance becomes current and survives scene loads; any later duplicate destroys
    /// its own object, so scene copies never replace it.
    /// </summary>
    void Awake()
    {
        // if theres another AudioDirector get rid of it
        if ((current != null) && (current != this))
        {
            Destroy(gameObject);
        }
        else if (current == null)
        {
            current = this;
            DontDestroyOnLoad(gameObject);
            lastPlayed = new Dictionary<string, float>();
        }
    }

    void Start()
    {
        // Music starts silent and only becomes audible once PlayMusic finishes its fade and
        // applies the music volume setting.
        SetMusicVolume(0);
        audSource.volume = GodController.soundVolume;
    }
    void TestStop()
    {
        StopMusic();
    }
    void TestPlay ()
    {
        PlayMusic("timp2",true);
    }
    void Update()
    {
        if (fader)
        {
            if (nextMusic != string.Empty)
            {
                // Exact zero is reached because AudioSource clamps volume at zero; from 0.3, the
                // 0.008 steps take 38 frames.
                if (musSource.volume == 0)
                {
                    currentMusic = nextMusic;
                    fader = false;
                    //load new audio source
                    musSource.clip = Resources.Load("audio/music/" + nextMusic) as AudioClip;
                    nextMusic = string.Empty;
                    SetMusicVolume(GodController.musicVolume);
                    musSource.loop = musicLoop;
                    // A near-zero music setting loads the clip but leaves it stopped.
                    if (musSource.volume > 0.004f)
                        musSource.Play();
                    else
                        musSource.Stop();
                }
                else
                    musSource.volume -= 0.008f;
            }
            else
            {
                if (musSource.volume == 0)
                {
                    currentMusic = string.Empty;
                    musSource.Stop();
                    fader = false;
                }
                else
                    musSource.volume -= 0.008f;
            }
        }
    }
    public void SetMusicVolume(float amt)
    {
        float myAmt = musSource.volume;
        musSource.volume = amt * maxMusicMult;
        // Playback only restarts when the volume crosses up from below 0.004, so raising an
        // already audible volume does not restart the track.
        if (musSource.volume < 0.004f)
            musSource.Stop();
        else if (myAmt < 0.004f && musSource.volume > 0.004f)
            musSource.Play();
    }

    public void SetAudioVolume(float amt)
    {
        audSource.volume = amt;
    }

    void OnDestroy()
    {
        // if we are the current AudioDirector, set current to null
        if (current == this)
            current = null;
    }

    // begin playing music channel
    public void PlayMusic(string musicName, bool loops)
    {
        // Asking for the track already playing does nothing, so it does not restart; during a fade
        // the request replaces the track the fade leads to.
        if (musicName != currentMusic || fader)
        {
            nextMusic = musicName;
            musicLoop = loops;
            fader = true;
        }
    }
    //stop music channel
    public void StopMusic()
    {
        // Clearing nextMusic makes the fade in Update end in silence instead of a new track.
        nextMusic = string.Empty;
        fader = true;
    }
    public void PlaySound(AudioClip sound)
    {
        if (audSource.volume < 0.004f || sound == null)
            return;
        // The throttle key is the clip's string form, so clips that share a name share one
        // throttle.
        string myName = sound.ToString();
        // play clip in sfx channel
        if (lastPlayed.ContainsKey(myName))
        {
            // Example: with limit 0.05, a repeat 0.03 seconds later is dropped and its time is not
            // recorded, so the window runs from the last sound actually played.
            if (Time.time - lastPlayed[myName] > limit)
            {
                audSource.PlayOneShot(sound);
                lastPlayed[myName] = Time.time;
            }
        }
        else
        {
            lastPlayed.Add(myName, Time.time);
            audSource.PlayOneShot(sound);
        }
    }
    public void PlaySoundUnlimited(AudioClip sound)
    {
        if (audSource.volume < 0.004f)
            return;
        audSource.PlayOneShot(sound);
    }
    public void PlayBoom()
    {
        if (audSource.volume < 0.004f)
            return;
        PlaySoundUnlimited(boomSound);
    }
    public void PlayRuneStart()
    {
        if (audSource.volume < 0.004f)
            return;
        PlaySoundUnlimited(runestart);
    }
    public void PlayClick()
    {
        if (audSource.volume < 0.004f)
            return;
        PlaySoundUnlimited(clickSound);
    }
    public void PlayCash()
    {
        if (audSource.volume < 0.004f)
            return;
        PlaySoundUnlimited(cashSound);
    }
    public void PlayTap()
    {
        if (audSource.volume < 0.004f)
            return;
        PlaySoundUnlimited(tapSound);
    }
    public void PlayEnchant()
    {
        if (audSource.volume < 0.004f)
            return;
        PlaySound(enchantSound);
    }

    public void PlayPowerUpSound()
    {
        if (audSource.volume < 0.004f)
            return;
        PlaySoundUnlimited(powerupSound);
    }

    public void PlaySkillStart()
    {
        if (audSource.volume < 0.004f)
            return;
        PlaySoundUnlimited(powerupSound);
    }

    public void PlayCountdownBoom()
    {
        if (audSource.volume < 0.004f)
            return;
        // Three one-shots of the same clip are started together and play layered.
        PlaySoundUnlimited(countdownBoomSound);
        PlaySoundUnlimited(countdownBoomSound);
        PlaySoundUnlimited(countdownBoomSound);
    }
}
