/*
 * Plays a clip once from a new object placed at a transform's position, then destroys that object
 * after the clip's length divided by pitch, so a 1-second clip at pitch 2 goes after 0.5 s.
 */
using UnityEngine;

public static class AudioSourcex {
	public static void PlayClipAtTransform(AudioClip clip, Transform transform, float volume, float pitch) {
		GameObject player = new GameObject("One shot audio");
		player.transform.position = transform.position;
		AudioSource source = player.AddComponent<AudioSource>();
		source.clip = clip;
		source.volume = volume;
		source.pitch = pitch;
		source.Play();
		Object.Destroy(player, clip.length / pitch);
	}
}
