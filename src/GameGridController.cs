/*
 * Runs a round of pair matching. Start builds the grid. rotateCube flips each picked cube and
 * compares the second pick's tag at once. Update waits until every flip has finished and a short
 * delay has passed, then destroys a matched pair with effects or flips a missed pair back. Update
 * also derives blocking, which input reads to refuse picks mid-turn, and it loads level 3
 * gameOverDelay seconds after the last pair is matched.
 */
using UnityEngine;

/** The GameGridController maintains the logic for the game. It checks for matches, creates effects, and controls the flow of the game.
 */
public class GameGridController : MonoBehaviour {
	
	private int numCubesRotating;
	private int numCubesRotated;
	private int numMatchesMade;
	
	public GameObject cube1;
	public GameObject cube2;

	private float comparisonDelay;
	private float delayCounter;

	public bool blocking;
	private bool delaying;
	private bool matchMade;

	public GameObject matchParticleSystem;

	public float gameOverDelay;
	private float gameOverCounter;

	private GameObject matchPS1;
	private GameObject matchPS2;

	private Vector3 c1Pos;
	private Vector3 c2Pos;

	public bool muted;
	
	public AudioClip noMatchSound;
	public AudioClip matchSound;

	private ParticleSystemManager psm;
	
	/// <summary>
	/// Start replaces any inspector value of gameOverDelay with 2 seconds. The grid is built here,
	/// so numMonsterPairs is set before Update compares against it.
	/// </summary>
	void Start () {
		blocking = false;
		delaying = false;
		matchMade = false;
		comparisonDelay = 0.7f;
		delayCounter = 0;
		numCubesRotating = 0;
		numCubesRotated = 0;
		numMatchesMade = 0;
		gameOverDelay = 2.0f;
		gameOverCounter = 0.0f;

		psm = gameObject.GetComponent<ParticleSystemManager>();

		gameObject.GetComponent<GenMonsterCubes>().setUpGrid();

		c1Pos = new Vector3(0.0f, 0.0f, 0.0f);
		c2Pos = new Vector3(0.0f, 0.0f, 0.0f);

		muted = true;
		// A missing Sound key reads as 0, so sound stays muted unless the saved value is exactly
		// 1.
		if(PlayerPrefs.GetInt("Sound") == 1) {
			muted = false;
		}
	}

	void Update () {

		if(numCubesRotating > 0 || delaying) {
			blocking = true;
		}

		if(numCubesRotating == 0 && !delaying) {
			blocking = false;
		}
		
		// The clock runs only once no cube is turning, so both faces are visible while the pair is
		// judged. A match starts the clock at half, so with 0.7 a match resolves after 0.35 s and
		// a miss after 0.7 s.
		if(delaying && numCubesRotating == 0) {
			delayCounter += Time.deltaTime;
			blocking = true;
			if(delayCounter >= comparisonDelay) {
				if(matchMade) {
					removeMatchedCubes();
					blocking = false;
					numCubesRotating = 0;
				}
				else {
					resetUnMatchedCubes();
				}

				delayCounter = 0;
				delaying = false;
			}
		}

		// Blocking must be clear, so the final pair has already been removed before the end
		// sequence starts.
		if(numMatchesMade == gameObject.GetComponent<GenMonsterCubes>().numMonsterPairs && !blocking) {
			// Disable the pause button so the user can't pause
			GameObject.FindGameObjectWithTag("Pause Button").renderer.enabled = false;
			GameObject.FindGameObjectWithTag("Pause Button").collider.enabled = false;

			if(gameOverCounter >=  gameOverDelay) {
				numMatchesMade = 0;
				Application.LoadLevel(3);
			}
			else {
				gameOverCounter += Time.deltaTime;
			}
		}
	}
	
	public void rotateCube(GameObject cube) {
		// Cubes already facing the player are ignored, so a revealed cube cannot be picked twice.
		// After a match, Unity's overloaded == reports the destroyed child cubes as null, so the
		// next pick fills cube1 again.
		if(!cube.transform.parent.gameObject.GetComponent<RotateCube>().facingPlayer) {
			numCubesRotating++;
			if(cube1 == null) {
				cube1 = cube;
			}
			else {
				cube2 = cube;
				checkForMatch();
			}
			
			cube.transform.parent.gameObject.GetComponent<RotateCube>().rotating = true;
		}
	}
	
	public void finishedRotating() {
		numCubesRotated++;
		numCubesRotating--;
	}

	private void checkForMatch() {
		string tag1 = cube1.transform.parent.gameObject.tag;
		string tag2 = cube2.transform.parent.gameObject.tag;
		
		if(tag1.Equals(tag2)) {
			delayCounter = comparisonDelay / 2;
			matchMade = true;
			numMatchesMade++;

			if(!muted) {
				audio.PlayOneShot(matchSound);
			}
		}
		else {
			matchMade = false;
			if(!muted) {
				audio.PlayOneShot(noMatchSound);
			}
		}

		delaying = true;
		
	}

	private void removeMatchedCubes() {
		createMatchParticleEffect();
		Destroy(cube1.transform.parent.gameObject);
		Destroy(cube2.transform.parent.gameObject);
	}

	private void resetUnMatchedCubes() {
		cube1.transform.parent.gameObject.GetComponent<RotateCube>().rotating = true;
		cube2.transform.parent.gameObject.GetComponent<RotateCube>().rotating = true;

		cube1 = null;
		cube2 = null;
		
		// The two return flips are counted, so blocking holds until they finish too.
		numCubesRotating += 2;
		numCubesRotated = 0;
	}

	private void createMatchParticleEffect() {
		// Each effect sits half a cube depth on the camera side of its Back face. With z scale 1
		// and Back at z 10, the effect lands at z 9.5.
		float depth = cube1.transform.localScale.z/2;
		c1Pos.Set(cube1.transform.parent.transform.position.x,cube1.transform.parent.transform.position.y,
		          cube1.transform.parent.transform.Find("Back").transform.position.z - depth);

		c2Pos.Set(cube2.transform.parent.transform.position.x,cube2.transform.parent.transform.position.y,
		          cube2.transform.parent.transform.Find("Back").transform.position.z - depth);

		matchPS1 = psm.getPS();
		matchPS1.transform.position = c1Pos;
		matchPS1.particleSystem.Play();

		matchPS2 = psm.getPS();
		matchPS2.transform.position = c2Pos;
		matchPS2.particleSystem.Play();

		if(!muted) {
			matchPS1.audio.Play();
			matchPS2.audio.Play();
		}
	}
}
