/*
 * Plays a greeting voice clip at startup, chosen by the hour, then runs a coroutine that checks
 * the clock about once per second. The coroutine plays an hourly announcement on the hour and a
 * bath reminder at 22:30. Background music from the MusicPlay object is paused during each voice
 * clip and resumed only if it had been playing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class Clock : MonoBehaviour
{
    private AudioSource audioSource;
    private AudioSource bgm;
    public void Awake()
    {
        bgm = GameObject.Find("MusicPlay").GetComponent<AudioSource>();
        audioSource = GetComponent<AudioSource>();
    }
    public void Start()
    {
        // Hours 7 to 11 get the morning clip and 17 to 23 the evening one; other hours keep the
        // source's current clip.
        if (DateTime.Now.TimeOfDay.Hours < 12 && DateTime.Now.TimeOfDay.Hours > 6)
            audioSource.clip = Resources.Load<AudioClip>("voice/lemm_startA");
        else if (DateTime.Now.TimeOfDay.Hours > 16)
        {
            audioSource.clip = Resources.Load<AudioClip>("voice/lemm_startB");
        }
        audioSource.Play();
        StartCoroutine(TellTime());
    }
    private IEnumerator TellTime()
    {
        while (true)
        {
            // Polled just after each whole second, so the checks see second 0.
            if (DateTime.Now.TimeOfDay.Seconds == 0 && DateTime.Now.TimeOfDay.Minutes == 0)
            {
                if (!audioSource.isPlaying)
                {
                    // Remembers whether music was playing so it is resumed only in that case.
                    bool isplaying = bgm.isPlaying;
                    if (isplaying) bgm.Pause();
                    // At 15:00:00 this loads time/lemm_15.
                    audioSource.clip = Resources.Load<AudioClip>($"time/lemm_{DateTime.Now.TimeOfDay.Hours}");
                    audioSource.Play();
                    yield return new WaitForSeconds(audioSource.clip.length);
                    if (isplaying) bgm.Play();
                }

            }
            if (DateTime.Now.TimeOfDay.Hours == 22 && DateTime.Now.TimeOfDay.Seconds == 0 && DateTime.Now.TimeOfDay.Minutes == 30)
            {
                bool isplaying = bgm.isPlaying;
                if (isplaying) bgm.Pause();
                audioSource.clip = Resources.Load<AudioClip>("voice/lemm_bath");
                audioSource.Play();
                yield return new WaitForSeconds(audioSource.clip.length);
                if (isplaying) bgm.Play();
            }
            // At x.250 seconds this waits 0.75 s, waking just after the next whole second.
            yield return new WaitForSeconds(1 - DateTime.Now.Millisecond / 1000f);
        }
    }
}
