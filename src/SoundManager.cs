/*
 * Manages sounds for the game.
 * */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SoundManager : MonoBehaviour {

    System.Random _soundGen;
    public List<AudioClip> Sounds;
    /// <summary>
    /// Indexed in step with Sounds and by the SoundData constants; it needs at least as many
    /// entries as Sounds.
    /// </summary>
    public List<AudioSource> _sources;
    public static SoundManager Instance;

    void Awake()
    {
        Instance = this;
        _soundGen = new System.Random();
        for (int a = 0; a < Sounds.Count; a++)
        {
            _sources[a].playOnAwake = false;
            _sources[a].clip = Sounds[a];
            // Only the two theme tracks loop; every other clip plays once.
            if (a == SoundData.MainMenuTheme || a == SoundData.IngameTheme)
                _sources[a].loop = true;
        }
    }

    public IEnumerator PlayBreathing(int bombs)
    {
        // Zero, one or a negative bomb count picks the single-bomb sound.
        if (bombs <= 1)
            _sources[SoundData.OneBomb].Play();
        else
            _sources[SoundData.MoreBombs].Play();

        yield return null;
    }

    public IEnumerator RandomScareSound()
    {
        float currentTime = 0;
        while (currentTime < 10.0f) 
        {
            // Adds scaled frame time, so the ten-second wait stretches or stops with
            // Time.timeScale.
            currentTime += Time.deltaTime;
            yield return null;
        }

        if (!GameObject.FindGameObjectWithTag("Ghost").GetComponent<GhostFX>().PlayerWin)
            _sources[_soundGen.Next(SoundData.Scare1, SoundData.Scare3 + 1)].Play();
    }

    public IEnumerator FadeOutSound(float fadeTime, int sound)
    {
        float startTime = Time.time;
        float currentVolume = _sources[sound].volume;
        while (_sources[sound].volume > 0.0f)
        {
            // Lerp clamps its fraction at 1, so volume reaches exactly 0 once fadeTime has passed
            // and the loop ends; with fadeTime 2 and a starting volume of 1, volume is 0.5 after
            // one second.
            _sources[sound].volume = Mathf.Lerp(currentVolume, 0.0f, (Time.time - startTime) / fadeTime);
            yield return null;
        }
    }

    public void PlaySoundFor(int sound)
    {
        _sources[sound].Play();
    }

    public void StopSoundOf(int sound)
    {
        _sources[sound].Stop();
    }

    public void ReturnToNormalVolume(int sound)
    {
        _sources[sound].volume = 1.0f;
    }
}
