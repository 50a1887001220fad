/*
 * Drives an AudioSource's volume from its distance to every registered MultiAudioListener, so one
 * sound can be heard by several split-screen players. Each LateUpdate computes a closeness value
 * per listener, keeps the loudest, and maps it through RolloffCurve. With NoRolloff set, distance
 * is ignored and Volume is applied as is. The static helpers build throwaway objects carrying both
 * components, play a clip, and destroy the object after the clip's length in seconds. OnDrawGizmos
 * gives an edit-time preview using the scene-view camera.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class MultiAudioSource : MonoBehaviour
{
    public float Volume = 1f;
    public AnimationCurve RolloffCurve = AnimationCurve.Linear(0f, 1f, 1f, 0f);
    public bool NoRolloff = false;
    /// <summary>
    /// Scratch list of per-listener closeness values, rebuilt on every evaluation.
    /// </summary>
    List<float> volumes;

    public static void Play2DClip(AudioClip clip)
    {
        GameObject obj = new GameObject("One Shot Audio");
        obj.AddComponent<AudioSource>();
        obj.audio.clip = clip;
        obj.AddComponent<MultiAudioSource>();
        // NoRolloff makes LateUpdate set audio.volume to Volume each frame, so the clip plays at a
        // flat level for all players.
        obj.GetComponent<MultiAudioSource>().NoRolloff = true;
        obj.audio.Play();
        Destroy(obj.gameObject, clip.length);
    }

    public static void Play2DClip(AudioClip clip, float volume)
    {
        GameObject obj = new GameObject("One Shot Audio");
        obj.AddComponent<AudioSource>();
        obj.audio.clip = clip;
        obj.AddComponent<MultiAudioSource>();
        obj.GetComponent<MultiAudioSource>().NoRolloff = true;
        obj.GetComponent<MultiAudioSource>().Volume = volume;
        obj.audio.Play();
        Destroy(obj.gameObject, clip.length);
    }

    public static void Play2DClip(AudioClip clip, float volume, float pitch)
    {
        GameObject obj = new GameObject("One Shot Audio");
        obj.AddComponent<AudioSource>();
        obj.audio.pitch = pitch;
        obj.audio.clip = clip;
        obj.AddComponent<MultiAudioSource>();
        obj.GetComponent<MultiAudioSource>().NoRolloff = true;
        obj.GetComponent<MultiAudioSource>().Volume = volume;
        obj.audio.Play();
        Destroy(obj.gameObject, clip.length);
    }

    public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
    {
        GameObject obj = new GameObject("One Shot Audio");
        obj.transform.position = position;
        obj.AddComponent<AudioSource>();
        // The closeness value reaches 0 at 100 units past minDistance.
        obj.audio.maxDistance = 100;
        obj.audio.clip = clip;
        obj.AddComponent<MultiAudioSource>();
        obj.audio.Play();
        Destroy(obj.gameObject, clip.length);
    }

    public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
    {
        GameObject obj = new GameObject("One Shot Audio");
        obj.transform.position = position;
        obj.AddComponent<AudioSource>();
        obj.audio.maxDistance = 100;
        obj.audio.clip = clip;
        obj.AddComponent<MultiAudioSource>();
        obj.GetComponent<MultiAudioSource>().Volume = volume;
        obj.audio.Play();
        Destroy(obj.gameObject, clip.length);
    }

    public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume, float pitch)
    {
        GameObject obj = new GameObject("One Shot Audio");
        obj.transform.position = position;
        obj.AddComponent<AudioSource>();
        obj.audio.pitch = pitch;
        obj.audio.maxDistance = 100;
        obj.audio.clip = clip;
        obj.AddComponent<MultiAudioSource>();
        obj.GetComponent<MultiAudioSource>().Volume = volume;
        obj.audio.Play();
        Destroy(obj.gameObject, clip.length);
    }

	// Use this for initialization
	void Awake () {
        // When no AudioSource exists, volumes stays null, and LateUpdate and OnDrawGizmos return
        // at their audio check before touching it.
        if (audio == null)
        {
            Debug.LogError("MultiAudioSource: Must have an AudioSource attached!");
            return;
        }

        volumes = new List<float>();
	}

    void OnDrawGizmos()
    {
        if (audio == null)
            return;

        if (NoRolloff)
        {
            audio.volume = Volume;
            return;
        }

        // volumes can still be null here if Awake has not run, as in edit mode.
        if (volumes == null)
            volumes = new List<float>();

        volumes.Clear();

        // Only in edit mode with a drawing camera does the preview use that camera as the single
        // listener.
        if (!UnityEngine.Application.isPlaying && UnityEngine.Camera.current != null)
        {
            float distance = Vector3.Distance(transform.position, UnityEngine.Camera.current.transform.position);
            distance -= audio.minDistance;
            if (distance < 0)
                distance = 0;

            // Example: minDistance 1, maxDistance 100, camera 51 units away gives distance 50 and
            // time 0.5.
            float time = 1f - ((distance) / audio.maxDistance);

            volumes.Add(time);

            if (volumes.Count > 0)
            {
                float start = RolloffCurve.Evaluate(1f - volumes.Max());
                audio.volume = start * Volume;
            }
        }
    }
	
	// Update is called once per frame
	void LateUpdate () {
        if (audio == null)
            return;

        if (NoRolloff)
        {
            audio.volume = Volume;
            return;
        }

        lock(volumes)
        {
            volumes.Clear();

            foreach (MultiAudioListener listener in SplitscreenManager.listeners)
            {
                // Distance inside minDistance counts as zero, so anything that close is at full
                // closeness.
                float distance = Vector3.Distance(transform.position, listener.transform.position);
                distance -= audio.minDistance;
                if (distance < 0)
                    distance = 0;

                // Example: minDistance 1, maxDistance 100, listener 41 units away gives distance
                // 40 and time 0.6. A listener Volume of 0.5 stores 0.3. Past minDistance +
                // maxDistance the value goes negative.
                float time = 1f - ((distance) / audio.maxDistance);

                volumes.Add(time * listener.Volume);
            }

            // With no listeners nothing is added, and audio.volume keeps its previous value.
            if (volumes.Count > 0)
            {
                // The nearest, loudest listener wins. The curve is sampled at 1 minus that value,
                // so with the default linear curve a value of 0.6 gives Evaluate(0.4) = 0.6, which
                // is then scaled by Volume.
                float start = RolloffCurve.Evaluate(1f - volumes.Max());
                audio.volume = start * Volume;
            }
        }

        // This check runs on this component, not on the AudioSource, so the source is re-enabled
        // once some listener brings the volume above zero.
        if (audio.volume > 0)
            audio.enabled = true;
        else
            audio.enabled = false;
	}
}
