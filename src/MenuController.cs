/*
 * Drives the main menu. A released click on a tagged item starts the game, saves a difficulty,
 * toggles sound, or turns the camera 90 degrees, and holding the button tints the item under the
 * pointer. Turns run over several frames through rotateCW and rotateCCW, and clicks are ignored
 * until a turn ends. Sound state is kept in the Sound preference and mirrored to the music
 * handler.
 */
using UnityEngine;
using System;

public class MenuController : MonoBehaviour {
	
	#region Range
	private float range = 100;
	#endregion

	private float rotationSpeed = 5;
	private const float absRotationSpeed = 5;
	private const float rotationAngle = 90;
	private GameObject lastHitGo;

	private bool rotating;
	private bool firstRotCall = true;
	private float rotationCount;
	private float currentAngle;

	private bool rotatingCW;
	private bool rotatingCCW;

	private bool muted;
	public Material soundOnMat;
	public Material soundOffMat;


	#region Prefs variables
	/// <summary>
	/// These pair counts are stored under Difficulty. GenMonsterCubes reads that key and gives
	/// hardNumMatches a four-row grid.
	/// </summary>
	public const int easyNumMatches = 3;
	public const int mediumNumMatches = 6;
	public const int hardNumMatches = 12;
	#endregion

	
	#region Audio
	public AudioClip clickSound;
	#endregion

	
	void Start() {
		muted = true;
		// A missing Sound key reads as 0, so the menu starts muted.
		if(PlayerPrefs.GetInt("Sound") == 1) {
			muted = false;
			GameObject.FindGameObjectWithTag("Sound Button").renderer.material = soundOnMat;
			GameObject.FindGameObjectWithTag("Music Handler").GetComponent<MusicScript>().turnOnMusic();

		}
		else {
			muted = true;
			GameObject.FindGameObjectWithTag("Sound Button").renderer.material = soundOffMat;
			GameObject.FindGameObjectWithTag("Music Handler").GetComponent<MusicScript>().turnOffMusic();
		}
	}
	
	void Update () {

		if(Input.GetMouseButtonUp(0)) {
			if(!rotating) {
				Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
				
				RaycastHit hit;
				if (Physics.Raycast(ray, out hit, range)) {
					GameObject go = hit.collider.gameObject;
					string goTag = go.tag;

					#region Menu Item Clicks
					if(goTag.Equals("StartMenuItem")) {
						Application.LoadLevel(4);
					}

					if(goTag.Equals("OptionsMenuItem")) {
						go.renderer.material.color = Color.white;
						if(!muted) {
							audio.PlayOneShot(clickSound);
						}
						rotateCW();
					}

					if(goTag.Equals("EasyMenuItem")) {
						go.renderer.material.color = Color.white;
						// Each difficulty button saves its pair count and turns the camera
						// opposite to the options button.
						PlayerPrefs.SetInt("Difficulty", easyNumMatches);
						if(!muted) {
							audio.PlayOneShot(clickSound);
						}
						rotateCCW();
					}

					if(goTag.Equals("MediumMenuItem")) {
						go.renderer.material.color = Color.white;
						PlayerPrefs.SetInt("Difficulty", mediumNumMatches);
						if(!muted) {
							audio.PlayOneShot(clickSound);
						}
						rotateCCW();
					}

					if(goTag.Equals("HardMenuItem")) {
						go.renderer.material.color = Color.white;
						PlayerPrefs.SetInt("Difficulty", hardNumMatches);
						if(!muted) {
							audio.PlayOneShot(clickSound);
						}
						rotateCCW();
					}

					if(goTag.Equals("Sound Button")) {
						if(muted) {
							PlayerPrefs.SetInt("Sound", 1);
							go.renderer.material = soundOnMat;
							muted = false;
							GameObject.FindGameObjectWithTag("Music Handler").GetComponent<MusicScript>().turnOnMusic();
							// muted was just set false, so the click always plays when sound is
							// switched on, while switching off is silent.
							if(!muted) {
								audio.PlayOneShot(clickSound);
							}
						}
						else {
							PlayerPrefs.SetInt("Sound", 0);
							go.renderer.material = soundOffMat;
							muted = true;
							GameObject.FindGameObjectWithTag("Music Handler").GetComponent<MusicScript>().turnOffMusic();
						}

					}
					#endregion
				}
			}
		}

		if(Input.GetMouseButton(0)) {
			if(!rotating) {
				Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
				
				RaycastHit hit;
				if (Physics.Raycast(ray, out hit, range)) {
					GameObject hitGO = hit.collider.gameObject;
					hitGO.renderer.material.color = Color.red;
					// On the first hit lastHitGo becomes the same object, so nothing is reset.
					// Moving onto another object whitens the previous one.
					if(lastHitGo == null) {
						lastHitGo = hitGO;
					}
					if(!hitGO.Equals(lastHitGo)) {
						lastHitGo.renderer.material.color = Color.white;
					}
					lastHitGo = hitGO;
				}
				else {
					if(lastHitGo != null) {
						lastHitGo.renderer.material.color = Color.white;
						lastHitGo = null;
					}
				}
			}
		}

		// Continues an active turn once per frame, since the click that started it only set up
		// state.
		if(rotating) {
			if(rotatingCW) {
				rotateCW();
			}
			
			if(rotatingCCW) {
				rotateCCW();
			}
		}
	}
	
	#region Rotations
	private void rotateCW() {
		// The first call only arms the turn without moving the camera. Later calls add 5 degrees
		// per frame, so 90 degrees takes 18 frames and the speed follows the frame rate. The
		// overshoot branch trims the last step if the count passes 90.
		if(firstRotCall) {
			rotationCount = 0;
			rotating = true;
			firstRotCall = false;
			rotatingCW = true;
		}
		else {	
			rotationCount += absRotationSpeed;

			if(rotationCount > rotationAngle) {
				Camera.main.transform.Rotate(0,rotationSpeed - (rotationCount - rotationAngle),0);
			}
			else {
				Camera.main.transform.Rotate(0,rotationSpeed,0);
			}
			
			if(rotationCount >= rotationAngle) {
				rotationCount = 0;
				firstRotCall = true;
				rotating = false;
				currentAngle += rotationAngle;
				rotatingCW = false;
			}
		}
	}

	private void rotateCCW() {
		if(firstRotCall) {
			rotationCount = 0;
			rotating = true;
			firstRotCall = false;
			rotatingCCW = true;
		}
		else {	
			rotationCount += absRotationSpeed;

			if(rotationCount > rotationAngle) {
				Camera.main.transform.Rotate(0,-absRotationSpeed - (rotationCount - rotationAngle),0);
			}
			else {
				Camera.main.transform.Rotate(0,-absRotationSpeed,0);
			}
			
			if(rotationCount >= rotationAngle) {
				rotationCount = 0;
				firstRotCall = true;
				rotating = false;
				currentAngle -= rotationAngle;
				rotatingCCW = false;
			}
		}
	}
	#endregion
}
