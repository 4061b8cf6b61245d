/*
 * Tracks one effect ID's AudioSource, clip length, playing flag and pending timer.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 音效实体类
/// </summary>
public class SoundRefection{
    public int soundId;
    public AudioSource thisAudioSource;
    public bool isPlaying = false;
    public float clipLength;
    public IEnumerator ieTimer;
}
