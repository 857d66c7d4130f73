/*
 * Holds per-level goal colours and runs the level's startup when the scene loads. It shows the
 * goal object, sets the first goal colour, refreshes the gems and shows the level title. After
 * that it loops forever: it enables the ray shooter, waits until AllowShoot turns false, then
 * pauses a second before enabling it again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelSettings : MonoBehaviour {

	public Config.RayColor[] GoalColors = new Config.RayColor[1];
	public int LevelNumber = 1;

	IEnumerator Start()
	{
		print ("Starting level " + LevelNumber + "...");
		GameController.Instance.GoalOn.transform.parent.gameObject.SetActive (true);
		GameController.Instance.SetGoalMode (false, GoalColors [0]);
		GameController.Instance.UpdateGemColors ();
		GameController.Instance.levelText.gameObject.SetActive (true);
		yield return GameController.Instance.levelText.StartCoroutine (GameController.Instance.ShowText("Level " + LevelNumber, 2f));

		// Attach shoot action
		yield return null;
		while (true)
		{
			GameController.Instance.rayShooter.AllowShoot = true;
			while (GameController.Instance.rayShooter.AllowShoot)
			{
				yield return null;
			}
			yield return new WaitForSeconds (1f);

		}
	}
	/// <summary>
	/// Hides the goal group when the level is destroyed; any exception thrown on the way is
	/// ignored.
	/// </summary>
	void OnDestroy()
	{
		try {
			GameController.Instance.GoalOn.transform.parent.gameObject.SetActive (false);
		} catch {

		}
	}
}
