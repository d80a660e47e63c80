/*
 * Plays its particle effects one after another, timebetween seconds apart, with the optional sound
 * at each step. PlayFX chains itself with Invoke and can repeat the whole run.
 */
using UnityEngine;

public class StaggerAnimation : MonoBehaviour
{
    public ParticleSystem[] effects;
    public AudioClip sound;
    public bool startImmediately;
    public float timebetween = 0.2f;

    private int repeatNum;
    private int currentCount;
    private int fxNum;

    void Start()
    {
        // Here the counters are still zero, so one pass plays and no repeat follows.
        if (startImmediately)
        {
            PlayFX();
        }
    }




    /// <summary>
    /// repeats counts full passes: with 3 effects, PlaySequence(2) plays six steps spread over five
    /// intervals.
    /// </summary>
    public void PlaySequence(int repeats)
    {
        fxNum = 0;
        currentCount = 1;
        repeatNum = repeats;
        PlayFX();
    }



    private void PlayFX()
    {
        if (fxNum < effects.Length)
        {
            if (sound)
            {
                AudioDirector.current.PlaySoundUnlimited(sound);
            }
            // A null entry still uses up its time slot and its sound.
            if(effects[fxNum]!=null)
            {
                effects[fxNum].Play();
            }
            fxNum++;
            if (fxNum < effects.Length)
            {
                Invoke("PlayFX",timebetween);
            }
            else
            {
                if(currentCount<repeatNum)
                {
                    currentCount++;
                    fxNum = 0;
                    Invoke("PlayFX", timebetween);
                }

                
            }
        }
    }



}
