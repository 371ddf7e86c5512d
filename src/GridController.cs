/*
 * Judges a pair only after both flips finish. rotateCube records and counts up to two cubes.
 * finishedRotating starts a delay once nothing is turning, and Update then calls checkForMatch,
 * which destroys a matched pair with spawned particle prefabs or flips a miss back. Blocking stays
 * set from a click until the delay ends.
 */
using UnityEngine;

public class GridController : MonoBehaviour {

	public float numRotatedCubes;
	private float rotatedCubesForMatch = 2;
	
	public GameObject cube1;
	public GameObject cube2;

	private float comparisonDelay;
	private float delayCounter;
	public bool delayMode;
	public bool blocking;
	public GameObject matchPartSys;

	private int numCubesRotating;

	
	// Use this for initialization
	void Start () {
		numRotatedCubes = 0;
		blocking = false;
		comparisonDelay = 0.5f;
		delayCounter = 0;
		delayMode = false;
		numCubesRotating = 0;
	}
	
	// Update is called once per frame
	void Update () {
		// While the delay runs nothing else happens. When it ends, blocking clears, and on the
		// next frame the else branch still sees numRotatedCubes at 2 and runs the check.
		if(delayMode) {
			delayCounter += Time.deltaTime;
			
			if(delayCounter >= comparisonDelay) {
				delayMode = false;
				blocking = false;
				delayCounter = 0;
			}
		}
		else if(numRotatedCubes == rotatedCubesForMatch && !blocking) {
			if(cube1 == null && cube2 == null) {
				Debug.Log("ERROR NO CUBES ASSIGNED");
			}
			else {
				checkForMatch();
			}
			numRotatedCubes = 0;
			
		}
	}
	
	public void rotateCube(GameObject cube) {
		if(!cube.transform.parent.gameObject.GetComponent<RotateCube>().facingPlayer) {
			if(cube1 == null) {
				cube1 = cube;
			}
			else {
				cube2 = cube;
			}
			
			numRotatedCubes++;
			blocking = true;
			
			cube.transform.parent.gameObject.GetComponent<RotateCube>().rotating = true;
			numCubesRotating++;
			Debug.Log("rotating cubes: " + numCubesRotating);
		}
	}

	
	private void checkForMatch() {
		string tag1 = cube1.transform.parent.gameObject.tag;
		string tag2 = cube2.transform.parent.gameObject.tag;
		
		if(tag1.Equals(tag2)) {

			createMatchParticleEffect();

			Destroy(cube1.transform.parent.gameObject);
			Destroy(cube2.transform.parent.gameObject);
		}
		else {
			// Rotate the cubes to their original position

		
			cube1.transform.parent.gameObject.GetComponent<RotateCube>().rotating = true;
			cube2.transform.parent.gameObject.GetComponent<RotateCube>().rotating = true;
		}
		
		cube1 = null;
		cube2 = null;
		numRotatedCubes = 0;
	}
	
	private void createMatchParticleEffect() {
		// Each effect spawns ten times the cube's z scale toward the camera from its centre.
		Vector3 c1Pos = new Vector3(cube1.transform.parent.transform.position.x,cube1.transform.parent.transform.position.y, 
		                            cube1.transform.parent.transform.position.z - (cube1.transform.parent.transform.localScale.z*10));
		Vector3 c2Pos = new Vector3(cube2.transform.parent.transform.position.x,cube2.transform.parent.transform.position.y, 
		                            cube2.transform.parent.transform.position.z - (cube2.transform.parent.transform.localScale.z*10));
		
		GameObject.Instantiate(matchPartSys, c1Pos, Quaternion.identity);
		GameObject.Instantiate(matchPartSys, c2Pos, Quaternion.identity);
	}
	
	
	public void finishedRotating() {
		numCubesRotating--;
		Debug.Log("rotating cubes: " + numCubesRotating);

		// The pair is judged only when no cube is still turning, so the delay starts with both
		// faces shown.
		if(numCubesRotating <= 0) {
			blocking = false;
			if(numRotatedCubes == rotatedCubesForMatch) {	// the second cube has been flipped - check for a match
				blocking = true;
				delayMode = true;
				peekMatch();
			}
		}
	}

	private void peekMatch() {
		string tag1 = cube1.transform.parent.gameObject.tag;
		string tag2 = cube2.transform.parent.gameObject.tag;
		
		if(tag1.Equals(tag2)) {
			// A match halves the wait: with 0.5 it resolves after 0.25 s, and a miss after 0.5 s.
			delayCounter = comparisonDelay / 2;
		}
	}
	
}
