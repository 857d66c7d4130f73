/*
 * Plays an intro clip once, then the looping clip. During the loop it emits a sound wave every 6
 * seconds of playback, and the waves at steps 1, 4, 7 and so on are big. Each wave shows one
 * particle system and hides the other, fades the ring sprite in and out, and grows a circle
 * collider from 0.5 to the wave's radius over the particle duration before hiding it.
 */
using System.Collections;
using UnityEngine;

public class Speaker : MonoBehaviour
{
    public AudioSource audioSource;
    public AudioClip preLoop;
    public AudioClip loop;
    public ParticleSystem bigWave;
    public ParticleSystem smallWave;
    public CircleCollider2D cCollider;
    public SpriteRenderer ring;
    public float bigWaveRadius = 7;
    public float smallWaveRadius = 4;


    private IEnumerator Start()
    {
        // Waits while the loop clip's data is loading, so its length is known before steps are
        // counted.
        while (loop.loadState == AudioDataLoadState.Loading)
        {
            yield return null;
        }
        // PreLoop
        audioSource.clip = preLoop;
        audioSource.loop = false;
        audioSource.Play();

        // isPlaying turns false once the non-looping intro finishes.
        while (audioSource.isPlaying)
        {
            yield return null;
        }

        // Loop
        audioSource.Stop();
        audioSource.clip = loop;
        audioSource.loop = true;
        audioSource.Play();

        float step = 6f;
        int currentStep = 0;
        // Steps per pass: a 20 second loop gives ceil(20 / 6) = 4 waves, at 0, 6, 12 and 18
        // seconds.
        int totalSteps = Mathf.CeilToInt(loop.length / step);

        print("Loop time: " + loop.length + ", TotalSteps: " + totalSteps);
        print("Last step: " + (step * (totalSteps - 1)));
        while (audioSource.isPlaying)
        {
            currentStep = 0;
            while (currentStep < totalSteps)
            {
                // Holds each step until playback time reaches its threshold.
                while (currentStep * step > audioSource.time)
                {
                    yield return null;   
                }

                print("Counter: " + (currentStep) + ", Threshold: " + (currentStep * step) + ", Time: " + audioSource.time);
                spawnWave(currentStep % 3 == 1);
                ++currentStep;
            }

            // After the last step fires, waits until the audio time wraps below that threshold, so
            // the next pass does not fire all of its steps at once.
            while (audioSource.time > (totalSteps - 1) * step)
            {
                yield return null;
            }
            yield return null;
        }

    }

    private void spawnWave(bool bigWave)
    {
        ParticleSystem ps = bigWave ? this.bigWave : smallWave;
        GameObject toDeactivate = bigWave ? smallWave.gameObject : this.bigWave.gameObject;

        
        float duration = ps.main.duration;
        ps.gameObject.SetActive(true);
        toDeactivate.SetActive(false);
        print("Spawned sound wave: " + (bigWave ? "Big" : "Small"));

        // The ring fades from transparent white to white over 0.3 seconds, then back to
        // transparent.
        StartCoroutine(Utils.CrossFade(new Color(1,1,1,0), Color.white, 0.3f, (Color dcol) => {
            ring.color = dcol;
        }, () => {
            StartCoroutine(Utils.CrossFade(Color.white, new Color(1,1,1,0), 0.3f, (Color dcol) => {
            ring.color = dcol;
            }));
        }));

        // The particle object is hidden after twice its duration, measured in real time.
        StartCoroutine(Utils.DoDelayed(duration * 2f, () => 
        {
            ps.gameObject.SetActive(false);
        }));

        float radius = bigWave ? bigWaveRadius : smallWaveRadius;
        // The collider restarts at radius 0.5 for every wave.
        cCollider.radius = 0.5f;
        cCollider.gameObject.SetActive(true);
        StartCoroutine(Utils.DoOverTime(duration, (dt) => 
        {
            cCollider.radius = Mathf.Lerp(0.5f, radius, dt);
        }, () =>
        {
            cCollider.gameObject.SetActive(false);
        }));

    }

    private void fade(SpriteRenderer spren, float fromAlpha, float toAlpha)
    {

    }
}
