/*
 * Builds the board of face-down cubes for a round. setUpGrid runs init to read the saved
 * difficulty and choose the rows, the camera distance and a random tile colour. It then calls
 * fillMonsterIdArray for a shuffled list holding each chosen monster ID twice, and lays the cubes
 * out column by column, centred on the camera. For each slot the single defaultCube template is
 * retagged and reskinned from the next ID before it is cloned, so each clone carries the tag that
 * matching compares.
 */
using UnityEngine;

/** The GenMonsterCubes will set up the game grid and assign the correct visuals to the cubes.
 */
public class GenMonsterCubes : MonoBehaviour {
	
	public GameObject[] monsterCubes;

	private int[] monsterIDs;

	public int numMonsterPairs; //total number of monster matches to produce
	public int maxNumMonsters;
	private int gridSize;	//size of the grid

	public GameObject defaultCube;	//Reference to a default cube to assign tags to

	// Materials for the Monsters
	public Material greenOgreMat;
	public Material angryRedMat;
	public Material surprisedBlueMat;
	public Material purpleBTMat;
	public Material hypnoMat;
	public Material mummyMat;
	public Material toothyGreenMat;
	public Material blueyMat;
	public Material robotoMat;
	public Material piratePeteMat;
	public Material pumpkinMat;
	public Material oneEyeMat;
	public Material bananaFaceMat;
	public Material whaleyMat;
	public Material googleyEyesMat;
	public Material brownieMat;
	public Material theProfMat;
	public Material orangeEyeMat;
	public Material stripeyMat;
	public Material emoMat;
	public Material sadBananaMat;

	// Materials for the cube's tile
	public Material redTileMat;
	public Material greenTileMat;
	public Material blueTileMat;
	public Material yellowTileMat;
	public Material purpleTileMat;

	// Materials for the cube's frame
	public Material redFrmMat;
	public Material greenFrmMat;
	public Material blueFrmMat;
	public Material yellowFrmMat;
	public Material purpleFrmMat;

	private Material currentMat; 	//The material being used for the cubes right now
	private Material currentFrmMat; 	//The material being used for the cubes' frames right now

	public float numRows;
	public int totalNumMonsters;	//how many unique monsters there are
	private float gridGap;	//how much spacing there will be between the cubes in the grid
	private float distFromCam;

	private int monsterIDPos;
	
	private void init() {
		totalNumMonsters = 21;
		// The grid sits seven cube widths past the camera on z, and the hard level pushes it one
		// more width back.
		distFromCam = Camera.main.transform.position.z + (defaultCube.transform.localScale.x * 7);
		numMonsterPairs = PlayerPrefs.GetInt("Difficulty");

		// if the playerprefs are zero, one of the scenes was loaded before they choose a difficulty
		// default to the easiest level
		if(numMonsterPairs <= 0) {
			numMonsterPairs = 4;
		}

		// Only the hard pair count, 12, gets four rows. Every other count, including the fallback
		// of 4, uses three.
		if(numMonsterPairs == MenuController.hardNumMatches) {
			numRows = 4;
			distFromCam += defaultCube.transform.localScale.x;
		}
		else {
			numRows = 3;
		}

		gridSize = numMonsterPairs * 2;

		monsterCubes = new GameObject[gridSize];
		monsterIDs = new int[gridSize];
		monsterIDPos = 0;
		
		// Random.Range with int bounds excludes the maximum, so tileType is 0 to 4 and one case
		// always applies. Every cube in the round shares that colour.
		int tileType = Random.Range(0, 5);
		switch (tileType)
		{
		case(0) : 
			currentMat = redTileMat;
			currentFrmMat = redFrmMat;
			break;
		case(1) : 
			currentMat = greenTileMat;
			currentFrmMat = greenFrmMat;
			break;
		case(2) : 
			currentMat = blueTileMat;
			currentFrmMat = blueFrmMat;
			break;
		case(3) : 
			currentMat = yellowTileMat;
			currentFrmMat = yellowFrmMat;
			break;
		case(4) : 
			currentMat = purpleTileMat;
			currentFrmMat = purpleFrmMat;
			break;
		}
		
	}

	public void setUpGrid() {
		init();

		fillMonsterIdArray();

		// numCols is a float and can be fractional. For example, 8 cubes over 3 rows gives 2.67,
		// so the col loop runs 3 times and the numCubesTmp guard leaves the last column with 2
		// cubes. Easy, medium and hard give 2, 4 and 6 whole columns.
		float numCols = gridSize/numRows;

		Vector3 camPos = Camera.main.transform.position;
		
		float scale = defaultCube.transform.localScale.x;
		gridGap = scale * 0.75f;
		// The second assignment wins, so the gap is half a cube width.
		gridGap = scale / 2;
		// With scale 1 and 2 columns the width is 2 + 0.5 = 2.5, so the first cube centre lands at
		// camera x - 1.25 + 0.5 = x - 0.75.
		float imageXSize = (numCols * scale) + ((numCols - 1) * gridGap);
		float imageYSize = (numRows * scale) + ((numRows - 1) * gridGap);
		
		Vector3 firstCubePos = new Vector3(camPos.x - imageXSize / 2 + scale / 2, camPos.y - imageYSize / 2 + scale / 2, distFromCam);
		
		// This value is held so the cube positions can be reset when moving on to new columns
		float yTmp = firstCubePos.y;
		float numCubesTmp = 0;

		// Each column is filled bottom to top; y then resets and x steps one cube plus one gap.
		for(int col = 0; col < numCols; col++) {
			for(int row = 0; row < numRows; row++) {
				if(numCubesTmp < gridSize) {
					// Instantiate clones defaultCube as it stands right now, so each clone keeps
					// the tag and materials just set for its ID.
					Instantiate(getRandomMonster(), firstCubePos, Quaternion.identity);
					numCubesTmp++;
				}
				firstCubePos.y += gridGap + scale;
			}
			firstCubePos.y = yTmp;
			firstCubePos.x += gridGap + scale;
		}
	}

	/// <summary>
	/// Builds the template from the current ID, then advances the cursor, wrapping to 0 after the
	/// last cell.
	/// </summary>
	private GameObject getRandomMonster() {
		GameObject cube = constructMonsterCube();
		monsterIDPos++;
		if(monsterIDPos >= gridSize) {
			monsterIDPos = 0;
		}
		return cube;
	}

	private void fillMonsterIdArray() {
		int count = 0;
		// IDs run consecutively from a random start and wrap past 20. For example, a start of 19
		// with 3 pairs gives 19,19,20,20,0,0. Pairs stay distinct while there are at most 21 of
		// them.
		int tmpMonsterID = Random.Range(0,totalNumMonsters);

		for(int i = 0; i < numMonsterPairs; i++) {
			monsterIDs[count] = tmpMonsterID;
			count++;
			monsterIDs[count] = tmpMonsterID;
			count++;

			tmpMonsterID++;
			if(tmpMonsterID >= totalNumMonsters) {
				tmpMonsterID = 0;
			}
		}

		// shuffle once
		int tmp;
		int idx2;
		int idx1;
		// This makes gridSize swaps of two distinct cells. The do-while needs at least two cells,
		// which init's fallback of at least one pair provides.
		for(int i = 0; i < gridSize; i++) {
			// Get new unique random indices
			idx1 = Random.Range(0,gridSize);
			do {
				idx2 = Random.Range(0,gridSize);
			} while(idx2 == idx1);

			// Swap the values
			tmp = monsterIDs[idx1];
			monsterIDs[idx1] = monsterIDs[idx2];
			monsterIDs[idx2] = tmp;
		}
	}

	
	private GameObject constructMonsterCube() {
		// IDs 0 to 20 each set a distinct tag and Back face material, and the match check compares
		// that tag on the clone's root.
		int monsterID = monsterIDs[monsterIDPos];

		switch(monsterID) {
		case(0) :
			defaultCube.tag = "Green Ogre";
			defaultCube.transform.Find("Back").renderer.material = greenOgreMat;
			break;
		case(1) :
			defaultCube.tag = "Angry Red";
			defaultCube.transform.Find("Back").renderer.material = angryRedMat;
			break;
		case(2) :
			defaultCube.tag = "Purple Bucktooth";
			defaultCube.transform.Find("Back").renderer.material = purpleBTMat;
			break;
		case(3) :
			defaultCube.tag = "Mummy";
			defaultCube.transform.Find("Back").renderer.material = mummyMat;
			break;
		case(4) :
			defaultCube.tag = "Toothy Green";
			defaultCube.transform.Find("Back").renderer.material = toothyGreenMat;
			break;
		case(5) :
			defaultCube.tag = "Hypno";
			defaultCube.transform.Find("Back").renderer.material = hypnoMat;
			break;
		case(6) :
			defaultCube.tag = "Surprised Blue";
			defaultCube.transform.Find("Back").renderer.material = surprisedBlueMat;
			break;
		case(7) :
			defaultCube.tag = "Bluey";
			defaultCube.transform.Find("Back").renderer.material = blueyMat;
			break;
		case(8) :
			defaultCube.tag = "Roboto";
			defaultCube.transform.Find("Back").renderer.material = robotoMat;
			break;
		case(9) :
			defaultCube.tag = "Pirate Pete";
			defaultCube.transform.Find("Back").renderer.material = piratePeteMat;
			break;
		case(10) :
			defaultCube.tag = "Pumpkin";
			defaultCube.transform.Find("Back").renderer.material = pumpkinMat;
			break;
		case(11) :
			defaultCube.tag = "One Eye";
			defaultCube.transform.Find("Back").renderer.material = oneEyeMat;
			break;
		case(12) :
			defaultCube.tag = "Banana Face";
			defaultCube.transform.Find("Back").renderer.material = bananaFaceMat;
			break;
		case(13) :
			defaultCube.tag = "Whaley";
			defaultCube.transform.Find("Back").renderer.material = whaleyMat;
			break;
		case(14) :
			defaultCube.tag = "Googley Eyes";
			defaultCube.transform.Find("Back").renderer.material = googleyEyesMat;
			break;
		case(15) :
			defaultCube.tag = "Brownie";
			defaultCube.transform.Find("Back").renderer.material = brownieMat;
			break;
		case(16) :
			defaultCube.tag = "The Professor";
			defaultCube.transform.Find("Back").renderer.material = theProfMat;
			break;
		case(17) :
			defaultCube.tag = "Orange Eye";
			defaultCube.transform.Find("Back").renderer.material = orangeEyeMat;
			break;
		case(18) :
			defaultCube.tag = "Stripey";
			defaultCube.transform.Find("Back").renderer.material = stripeyMat;
			break;
		case(19) :
			defaultCube.tag = "Emo";
			defaultCube.transform.Find("Back").renderer.material = emoMat;
			break;
		case(20) :
			defaultCube.tag = "Sad Banana";
			defaultCube.transform.Find("Back").renderer.material = sadBananaMat;
			break;

		}
		
		// Cube and Frame always get the round's tile colours, whatever the ID.
		defaultCube.transform.Find("Cube").renderer.material = currentMat;
		defaultCube.transform.Find("Frame").renderer.material = currentFrmMat;
		
		return defaultCube;
	}

}
