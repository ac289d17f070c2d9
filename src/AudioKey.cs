/*
 * A serializable pair of a string key and an audio clip.
 */
using System;
using UnityEngine;

[Serializable]
public class AudioKey
{
    public string Key;
    public AudioClip AudioClip;
}
