/*
 * Routes mouse releases to the pause menu or the game grid, and highlights pause menu items while
 * paused. Clicks are ignored while lockInput is in effect or while the grid controller reports
 * blocking, so a cube cannot be picked mid-turn.
 */
using UnityEngine;

public class InputController : MonoBehaviour {
	
	#region UI Variables
	public GameObject resumeObject;
	public GameObject quitObject;
	#endregion
	
	private GameGridController ggController;

	private float range = 200;
	private bool blocking;
	private bool paused;

	


	
	// Use this for initialization
	void Start () {
		GameObject gameGridController = GameObject.FindGameObjectWithTag("GameController");
		ggController = gameGridController.GetComponent<GameGridController>();
	}
	
	// Update is called once per frame
	void Update () {
		if(blocking) {
			return;
		}

		if(Input.GetMouseButtonUp(0)) {
			if(!ggController.blocking) {

				Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
				
				RaycastHit hit;
				if (Physics.Raycast(ray, out hit, range)) {
					GameObject go = hit.collider.gameObject;
					string goTag = go.tag;

					// Pausing turns the camera one way and resuming turns it back. The pause
					// button is hidden in between, so it cannot be pressed twice.
					if(goTag.Equals("Pause Button")) {

						// rotate the camera
						Camera.main.GetComponent<RotateCW>().rotate();

						// remove the pause button
						go.renderer.enabled = false;
						go.collider.enabled = false;

						paused = true;
					}

					else if(goTag.Equals("ResumeMenuItem")) {
						Camera.main.GetComponent<RotateCCW>().rotate();
						GameObject pauseButton = GameObject.FindWithTag("Pause Button");
						pauseButton.renderer.enabled = true;
						pauseButton.collider.enabled = true;
						paused = false;
					}

					else if(goTag.Equals("QuitToMainMenuItem")) {
						Application.LoadLevel(1);
					}
					else {
						// Any other hit is treated as a cube, and rotateCube reads a RotateCube on
						// its parent.
						ggController.rotateCube(go);
					}
					
				}
			}
		} 
	}

	void FixedUpdate() {
		if(blocking) {
			return;
		}
		
		if(paused) {
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			
			RaycastHit hit;
			if (Physics.Raycast(ray, out hit, range)) {
				GameObject go = hit.collider.gameObject;
				
				// The hovered item turns red, and both items reset to white only when the ray hits
				// nothing.
				if(go.tag.Equals(resumeObject.tag)) {
					resumeObject.renderer.material.color = Color.red;
				}
				if(go.tag.Equals(quitObject.tag)) {
					quitObject.renderer.material.color = Color.red;
				}
			}
			else{
				resumeObject.renderer.material.color = Color.white;
				quitObject.renderer.material.color = Color.white;
			}
		}
	}

	#region Block/Unblock
	public void lockInput() {
		blocking = true;
	}
	
	public void unlockInput() {
		blocking = false;
	}
	#endregion
}
