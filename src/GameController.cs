/*
 * Drives the session flow: intro menu, level selection, additive loading of a level scene,
 * goal-colour progression and the victory message. A loaded level's LevelSettings calls back
 * through the shared Instance to set the first goal and the gem display. Win advances
 * currentGoalColorIndex through that level's GoalColors. After the last goal, ShowText
 * fades a message, and its callback unloads the level and reopens level selection.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameController : MonoBehaviour {
	/// <summary>
	/// Looks the controller up on first access and caches it; while none exists, each access
	/// searches again and returns null.
	/// </summary>
	public static GameController Instance {
		get {
			if (_instance == null)
			{
				_instance = FindObjectOfType<GameController> ();
			}
			return _instance;
		}
	}

	[Header("References")]
	public SpriteRenderer GoalOn;
	public SpriteRenderer GoalRay;
	public SpriteRenderer GoalOff;
	public SpriteRenderer GoalOffGlow;
	public RayShooter rayShooter;
	public Text levelText;
	public GameObject levelSelectMenu;
	public GameObject levelSelectButton;
	public GameObject introMenu;
	public Sprite gemOn;
	public Sprite gemOff;
	[HideInInspector]
	public Config.RayColor currentGoalColor;
	/// <summary>
	/// One renderer per gem; UpdateGemColors swaps their sprites and tints the lit ones.
	/// </summary>
	public SpriteRenderer[] gemRends = new SpriteRenderer[3];

	static GameController _instance = null;

	/// <summary>
	/// Index of current color (order up to levelsettings)
	/// </summary>
	int currentGoalColorIndex;

	/// <summary>
	/// Build index of the additively loaded level scene, or -1 when none is loaded.
	/// </summary>
	int currentLevel = -1;

	void Start () {
		// First time inside session
		introMenu.SetActive (true);
	}
	public void OnPressPlay ()
	{
		// From intro beginning
		ShowLevelSelect ();
		// Hidden only after ShowLevelSelect, whose guard needs the intro to still be active.
		introMenu.SetActive (false);
	}
	public void ShowLevelSelect ()
	{
			// Runs only when coming from a level (button shown) or from the intro, so a call made
			// while the menu is already open does nothing.
			if (levelSelectButton.activeInHierarchy ||
			introMenu.activeInHierarchy) {
			// Hide button
			levelSelectButton.SetActive (false);

			// Deactivate current goal
			SetGoalMode (false, Config.RayColor.Green);

			// Set up level menu
			levelSelectMenu.SetActive (true);

			// Build index 0 is never unloaded here, and -1 means nothing is loaded.
			if (currentLevel > 0) {
				// A level was loaded before, unload
				SceneManager.UnloadSceneAsync (currentLevel);

				// Hide text
				levelText.gameObject.SetActive (false);
			}
		}
	}
	public void OnLevelSelected (int levelNumber)
	{
		// levelNumber doubles as the scene build index later passed to UnloadSceneAsync.
		currentLevel = levelNumber;

		currentGoalColorIndex = 0;

		// Show button
		levelSelectButton.SetActive (true);

		// Hide menu
		levelSelectMenu.SetActive (false);

		// Load additive
		SceneManager.LoadScene (levelNumber, LoadSceneMode.Additive); // When this finishes, LevelSettings.Start() is called
	
	}

	/// <summary>
	/// On fades the lit goal sprites in over 0.3 s and ignores rayCol. Off hides them at once,
	/// records rayCol as the current goal and sets the glow to the colour times 0.6. Colour times
	/// float also scales alpha, so the glow ends 60% opaque.
	/// </summary>
	public void SetGoalMode (bool isOn, Config.RayColor rayCol = Config.RayColor.Red)
	{
		if (isOn)
		{
			Color from = new Color (1f, 1f, 1f, 0f);
			Color to = Color.white;

			StartCoroutine(Utils.CrossFade (from, to, 0.3f, (dcol) => {
				GoalOn.color = dcol;
				GoalRay.color = dcol;
			}));
		}
		else
		{
			GoalOn.color = new Color (1f, 1f, 1f, 0f);
			GoalRay.color = new Color (1f, 1f, 1f, 0f);
			GoalOffGlow.color = Config.RayColors [(int)rayCol] * 0.6f;
			currentGoalColor = rayCol;
		}

	}
	public void Win()
	{
		UpdateGemColors();
		LevelSettings settings = FindObjectOfType<LevelSettings> ();
		// Example: with three GoalColors, index 0 or 1 moves to the next goal, and index 2
		// finishes the level.
		if (currentGoalColorIndex < settings.GoalColors.Length - 1)
		{
			// Continue to next goal
			currentGoalColorIndex++;
			SetGoalMode (false, settings.GoalColors [currentGoalColorIndex]);

		} else
		{
			// Level is done ! Show next ui ..
			SetGoalMode (true);
			print ("You won!");
			levelText.gameObject.SetActive(true);
			// After the 3 s message and its 0.7 s fade-out, the callback runs. currentLevel is
			// reset before ShowLevelSelect, so that method does not unload the same scene a second
			// time.
			levelText.StartCoroutine (ShowText ("Perfect!", 3f, () => {
				// Return to menu, unload level
				SceneManager.UnloadSceneAsync(currentLevel);
				currentLevel = -1;
				ShowLevelSelect();
			}));
		}
	}

	/// <summary>
	/// Gems past the remaining goal count get gemOn and the rest get gemOff. Each lit gem, in
	/// order, is tinted with a colour absent from GoalColors. Example: three gems, GoalColors {Red,
	/// Blue}, index 0 gives 2 remaining, so gem 2 is lit and tinted Green.
	/// </summary>
	public void UpdateGemColors()
	{
		LevelSettings settings = FindObjectOfType<LevelSettings> ();
		int amountRemaining = settings.GoalColors.Length - currentGoalColorIndex;
		print ("Remining: " + amountRemaining);
		for (int i = 0; i < gemRends.Length; ++i)
		{
			bool isUsed = i < amountRemaining;
			gemRends [i].sprite = isUsed ? gemOff : gemOn;
		}

		// Colornames left to be used
		List<Config.RayColor> leftToBeUsed = new List<Config.RayColor>() { 
			Config.RayColor.Red,
			Config.RayColor.Green,
			Config.RayColor.Blue
		};
		foreach (Config.RayColor col in settings.GoalColors)
		{
			if (leftToBeUsed.Contains (col))
			{
				leftToBeUsed.Remove (col);
			}
		}

		// Paint colors accordingly
		for (int i = 0; i < gemRends.Length; ++i)
		{
			// Stops once no unused colours remain; any further lit gems keep their previous tint.
			if (leftToBeUsed.Count == 0)
			{
				break;
			}
			// Paint gems which actually are on
			if (gemRends [i].sprite == gemOn)
			{
				Config.RayColor gemCol = leftToBeUsed[0];
				leftToBeUsed.RemoveAt(0);
				gemRends [i].color = Config.RayColors [(int)gemCol];
			}
		}

	}
	/// <summary>
	/// Fades the text in over 0.5 s, then waits duration, fades it out over 0.7 s, clears it and
	/// calls onEnd. The fade-in overlaps the wait, so the total is duration plus 0.7 s.
	/// </summary>
	public IEnumerator ShowText(string text, float duration, System.Action onEnd = null)
	{
		levelText.text = text;
		levelText.CrossFadeAlpha (1f, 0.5f, false);
		yield return new WaitForSeconds (duration);
		levelText.CrossFadeAlpha (0f, 0.7f, false);
		yield return new WaitForSeconds (0.7f);
		levelText.text = string.Empty;
		if (onEnd != null)
		{
			onEnd ();
		}
	}
}
