using UnityEngine;

/** The RotateCube turns a monster cube half a turn to show or hide its monster, and tells the GameGridController when it is done.
 */
public class RotateCube : MonoBehaviour {

	public bool facingPlayer;
	public bool rotating;

	private const float rotationSpeed = 5;
	private const float rotationAngle = 180;
	private float rotationCount;

	private GameGridController ggController;

	void Start () {
		// An object tagged GameController must exist when Start runs.
		GameObject gameGridController = GameObject.FindGameObjectWithTag("GameController");
		ggController = gameGridController.GetComponent<GameGridController>();
	}

	void Update () {
		if(rotating) {
			transform.Rotate(0, rotationSpeed, 0);
			rotationCount += rotationSpeed;

			if(rotationCount >= rotationAngle) {
				rotationCount = 0;
				rotating = false;
				// facingPlayer flips only once the 36-frame half turn ends, so while turning it
				// still names the old side.
				facingPlayer = !facingPlayer;
				ggController.finishedRotating();
			}
		}
	}
}
