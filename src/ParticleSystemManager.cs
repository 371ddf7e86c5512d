using UnityEngine;

/** The ParticleSystemManager hands out the particle effects that are shown where a matched pair of cubes was.
 */
public class ParticleSystemManager : MonoBehaviour {

	public GameObject matchParticleSystem;

	public GameObject getPS() {
		// Each call gives a fresh copy, never the prefab itself.
		return (GameObject)Instantiate(matchParticleSystem);
	}
}
