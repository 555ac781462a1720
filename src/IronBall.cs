/*
 * Plays this object's AudioSource on collisions, louder for harder hits, and at most once per 0.1
 * s.
 */
using UnityEngine;

public class IronBall : MonoBehaviour {

    float NextAllowedSoundTime;

    float SoundInterval = 0.1f;

    float volumeMax = 0.8f;

    void OnCollisionEnter(Collision collision)
    {
        // Collisions inside the interval are skipped entirely, so a burst of contacts gives one
        // sound.
        if (Time.time < NextAllowedSoundTime)
        {
            return;
        }

        NextAllowedSoundTime = Time.time + SoundInterval;

        const float SpeedMaxVolume = 20f;
        float relativeSpeed = collision.relativeVelocity.magnitude;

        // Relative speed 10 gives volume 0.5; 16 or more reaches the 0.8 cap.
        float volume = relativeSpeed / SpeedMaxVolume;

        volume = Mathf.Clamp(volume, 0f, volumeMax);

        audio.volume = volume;
        audio.Play();
    }
}
