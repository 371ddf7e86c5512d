using UnityEngine;

/** The MusicScript plays and stops the music of the Music Handler.
 */
public class MusicScript : MonoBehaviour {

	public void turnOnMusic() {
		// Needs an AudioSource on this same object; Program adds one beside it.
		audio.Play();
	}

	public void turnOffMusic() {
		audio.Stop();
	}
}
