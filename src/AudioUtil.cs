/*
 * Converts linear volume to mixer decibels and back; 0.5 gives about -6 dB, duck 0.25 gives -60
 * dB.
 */
using UnityEngine;

public static class AudioUtil
{

    public static float VolumeToDb(float volume)
    {
        return Mathf.Log10(Mathf.Clamp(volume, 0.0001f, 1f)) * 20;
    }

    public static float DbToVolume(float db)
    {
        return Mathf.Pow(10, db / 20);
    }

    public static float DuckToDb(float duckValue)
    {
        return Mathf.Lerp(-80, 0, Mathf.Clamp01(duckValue));
    }
}
