/*
 * Plays the game through Program's own start and step, so each click passes through the stub
 * engine exactly as a line of standard input would. Each test gets a fresh instance, and the
 * constructor empties PlayerPrefs, sends console output into a log and reloads level 1. The stub's
 * AudioSource and ParticleSystem only write lines such as "sound: ..." and "particles at ..." to
 * that log, so tests check sounds and effects by reading and clearing it through sounds(). Helpers
 * find cubes and their clickable Cube child, and pick a cube's twin (same tag) or a different
 * monster.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// the stand-in keeps its state in statics
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/** The jobs of the game, played through the example's levels as a player would, one click at a time.
 */
public class GameTests {

	/// <summary>
	/// Collects everything written to Console, including the stub's sound and particle lines, until
	/// sounds() empties it.
	/// </summary>
	private StringWriter log = new StringWriter();

	/// <summary>
	/// xUnit builds a new instance for each test, so this runs before every test; Engine.load
	/// inside start clears the previous test's scene.
	/// </summary>
	public GameTests () {
		PlayerPrefs.DeleteAll();
		Console.SetOut(log);
		Program.start();
	}

	private static GameObject find (string tag) {
		return GameObject.FindWithTag(tag);
	}

	/// <summary>
	/// With seconds 0 the do-while in step still runs one release frame, so the click lands but any
	/// turn it starts is left unfinished.
	/// </summary>
	private static void click (GameObject go, float seconds = Program.stepSeconds) {
		Program.step(Program.screenPoint(go), seconds);
	}

	private static void clickNowhere () {
		// A point far off the screen that hits nothing, used only to let four seconds of frames
		// pass.
		Program.step("100 100", Program.stepSeconds);
	}

	private static RotateCube[] cubes () {
		return UnityEngine.Object.FindObjectsOfType<RotateCube>();
	}

	private static GameObject face (RotateCube cube) {
		return cube.transform.Find("Cube").gameObject;
	}

	private static RotateCube twinOf (RotateCube cube) {
		// Throws if no other cube has the tag, which cannot happen while cubes come in pairs.
		return cubes().First(other => other != cube && other.gameObject.tag == cube.gameObject.tag);
	}

	private static RotateCube otherMonsterThan (RotateCube cube) {
		return cubes().First(other => other.gameObject.tag != cube.gameObject.tag);
	}

	private static void startGame (int pairs) {
		// Sets the difficulty directly instead of going through the options, and the four seconds
		// after the click carry the game through level 4 into the grid.
		PlayerPrefs.SetInt("Difficulty", pairs);
		click(find("StartMenuItem"));
	}

	private string sounds () {
		string played = log.ToString();
		log.GetStringBuilder().Clear();
		return played;
	}

	[Fact]
	public void startMenuItemLoadsTheGridThroughTheLoadingLevel () {
		// A zero-second click stops straight after the release frame, before level 4 has moved on.
		click(find("StartMenuItem"), 0);
		Assert.Equal(4, Application.loadedLevel);
		clickNowhere();
		Assert.Equal(2, Application.loadedLevel);
		Assert.Equal(8, cubes().Length);
	}

	[Fact]
	public void optionsTurnTheCameraToTheDifficultiesAndBack () {
		click(find("OptionsMenuItem"));
		Assert.Equal(90, Camera.main.transform.eulerAngles.y);
		click(find("HardMenuItem"));
		Assert.Equal(12, PlayerPrefs.GetInt("Difficulty"));
		Assert.Equal(0, Camera.main.transform.eulerAngles.y);
	}

	[Fact]
	public void soundButtonTurnsSoundAndMusicOnAndOff () {
		GameObject button = find("Sound Button");
		sounds();
		click(button);
		Assert.Equal(1, PlayerPrefs.GetInt("Sound"));
		Assert.Equal("soundOnMat", button.renderer.material.name);
		Assert.True(find("Music Handler").audio.isPlaying);
		Assert.Contains("sound: clickSound", sounds());

		click(button);
		Assert.Equal(0, PlayerPrefs.GetInt("Sound"));
		Assert.Equal("soundOffMat", button.renderer.material.name);
		Assert.False(find("Music Handler").audio.isPlaying);
		click(find("OptionsMenuItem"));
		Assert.DoesNotContain("clickSound", sounds());
	}

	[Fact]
	public void menuItemIsRedWhilePressedOverIt () {
		GameObject start = find("StartMenuItem");
		// The button stays down over the item for a second, so the pressed colour can be read
		// before release.
		Program.step(Program.screenPoint(start) + " hold", 1);
		Assert.Equal(Color.red, start.renderer.material.color);
		Program.step("100 100 hold", 1);
		Assert.Equal(Color.white, start.renderer.material.color);
		clickNowhere();
		Assert.Equal(1, Application.loadedLevel);
	}

	/// <summary>
	/// Difficulty 0, as with no stored value, still yields four pairs, while 12 gives 24 cubes in
	/// four rows.
	/// </summary>
	[Theory]
	[InlineData(0, 4, 3)]
	[InlineData(6, 6, 3)]
	[InlineData(12, 12, 4)]
	public void gridHoldsEachMonsterTwiceInRowsOfOneColour (int difficulty, int pairs, int rows) {
		startGame(difficulty);
		RotateCube[] all = cubes();
		Assert.Equal(2 * pairs, all.Length);
		// Grouping by tag and monster art together shows that a tag never comes with two different
		// monsters.
		Assert.All(all.GroupBy(cube => cube.gameObject.tag + cube.transform.Find("Back").renderer.material.name), monster => Assert.Equal(2, monster.Count()));
		Assert.Equal(pairs, all.Select(cube => cube.gameObject.tag).Distinct().Count());
		Assert.Equal(rows, all.Select(cube => cube.transform.position.y).Distinct().Count());
		string tile = all.Select(cube => face(cube).renderer.material.name).Distinct().Single();
		string frame = all.Select(cube => cube.transform.Find("Frame").renderer.material.name).Distinct().Single();
		// Once the suffixes are stripped the two names must match, so tile and frame share a
		// colour.
		Assert.Equal(tile.Replace("TileMat", ""), frame.Replace("FrmMat", ""));
	}

	[Fact]
	public void flippedCubesThatMatchGoAndOthersTurnBack () {
		PlayerPrefs.SetInt("Sound", 1);
		startGame(3);
		RotateCube first = cubes()[0];
		RotateCube twin = twinOf(first);
		RotateCube other = otherMonsterThan(first);
		click(face(first));
		Assert.True(first.facingPlayer);
		sounds();
		// One second is long enough for both to face up but not for them to turn back, which the
		// clickNowhere after it allows.
		click(face(other), 1);
		Assert.True(first.facingPlayer && other.facingPlayer);
		Assert.Contains("sound: noMatchSound", sounds());
		clickNowhere();
		Assert.False(first.facingPlayer || other.facingPlayer);

		click(face(first));
		click(face(twin));
		string played = sounds();
		Assert.Contains("sound: matchSound", played);
		// Splitting on a phrase yields one more piece than its occurrences, so this counts two
		// effects, one per matched cube.
		Assert.Equal(2, played.Split("particles at").Length - 1);
		Assert.Equal(2, played.Split("sound: matchParticleSystem plays").Length - 1);
		// The matched cubes were destroyed, and the stub's == makes destroyed objects equal null.
		Assert.True(first == null && twin == null);
		Assert.Equal(4, cubes().Length);
	}

	[Fact]
	public void faceUpCubeClickedAgainIsIgnored () {
		startGame(3);
		RotateCube first = cubes()[0];
		click(face(first));
		click(face(first));
		Assert.True(first != null && first.facingPlayer);
	}

	[Fact]
	public void clickWhileCubesTurnIsIgnored () {
		startGame(3);
		RotateCube first = cubes()[0];
		RotateCube second = cubes()[1];
		// Leaves the first cube still turning, so the second click falls in the turn and is
		// refused.
		click(face(first), 0);
		click(face(second));
		Assert.True(first.facingPlayer);
		Assert.False(second.facingPlayer);
	}

	[Fact]
	public void lastMatchHidesPauseButtonThenLoadsGameOver () {
		startGame(3);
		// Removes matched pairs until only the last pair remains.
		while(cubes().Length > 2) {
			RotateCube first = cubes()[0];
			click(face(first));
			click(face(twinOf(first)));
		}
		click(face(cubes()[0]));
		// The 1.5 seconds cover the hiding of the pause button but end before level 3 is loaded.
		click(face(cubes()[1]), 1.5f);
		Assert.False(find("Pause Button").renderer.enabled || find("Pause Button").collider.enabled);
		Assert.Equal(2, Application.loadedLevel);
		clickNowhere();
		Assert.Equal(3, Application.loadedLevel);
	}

	[Fact]
	public void pauseMenuResumesAndQuits () {
		startGame(3);
		GameObject pause = find("Pause Button");
		click(pause);
		Assert.Equal(90, Camera.main.transform.eulerAngles.y);
		Assert.False(pause.renderer.enabled || pause.collider.enabled);
		GameObject resume = find("ResumeMenuItem");
		Program.step(Program.screenPoint(resume) + " hold", 1);
		Assert.Equal(Color.red, resume.renderer.material.color);
		click(resume);
		Assert.Equal(0, Camera.main.transform.eulerAngles.y);
		Assert.True(pause.renderer.enabled && pause.collider.enabled);

		click(pause);
		click(find("QuitToMainMenuItem"));
		Assert.Equal(1, Application.loadedLevel);
	}

	[Fact]
	public void clickWhileCameraTurnsGoesNowhere () {
		startGame(3);
		click(find("Pause Button"), 0);
		// The button goes down off the screen, so only the release lands while the camera is still
		// turning.
		Engine.frame(new Vector3(100, 100, 0), true);
		// released over a cube as the camera, turning, sees it now
		RotateCube cube = cubes()[0];
		Engine.frame(Camera.main.WorldToScreenPoint(face(cube).transform.position), false);
		Assert.False(cube.rotating);
	}

	[Fact]
	public void gameIsSilentWhenSoundIsOff () {
		// The constructor's DeleteAll leaves Sound at 0, so the game runs with sound off while
		// particles still show.
		startGame(3);
		RotateCube first = cubes()[0];
		sounds();
		click(face(first));
		click(face(otherMonsterThan(first)));
		click(face(first));
		click(face(twinOf(first)));
		string played = sounds();
		Assert.Contains("particles at", played);
		Assert.DoesNotContain("sound:", played);
	}
}
