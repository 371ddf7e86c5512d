using UnityEngine;

/** The RotateCCW turns the camera a quarter turn counter-clockwise, back from the pause menu. The input is locked while it turns.
 */
public class RotateCCW : MonoBehaviour {

	private const float rotationSpeed = 5;
	private const float rotationAngle = 90;
	private float rotationCount;
	private bool rotating;

	public void rotate() {
		rotating = true;
		gameObject.GetComponent<InputController>().lockInput();
	}

	void Update () {
		if(rotating) {
			// 5° a frame whatever deltaTime is: the quarter turn takes 18 frames, and input stays
			// locked through all of them.
			transform.Rotate(0, -rotationSpeed, 0);
			rotationCount += rotationSpeed;

			if(rotationCount >= rotationAngle) {
				rotationCount = 0;
				rotating = false;
				gameObject.GetComponent<InputController>().unlockInput();
			}
		}
	}
}
