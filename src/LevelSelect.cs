/*
 * Clones the template button once per build scene from index 1, labels it with that index and
 * routes its click to the game controller.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelSelect : MonoBehaviour {
    public GameObject levelButtonItem;
    private bool initialized = false;

    void Awake() {
        if (initialized)
            return;

        initialized = true;
        for (int i = 1; i < SceneManager.sceneCountInBuildSettings; i++) {
            print(i);
            GameObject levelButtonObject = Instantiate(levelButtonItem);
            levelButtonObject.transform.SetParent(levelButtonItem.transform.parent, false);
            levelButtonObject.GetComponentInChildren<Text>().text = i + "";
            Button levelButton = levelButtonObject.GetComponent<Button>();
            // A per-iteration copy; capturing i itself would make every button report the loop's
            // final value.
            int level = i;
            levelButton.onClick.AddListener(() => { GameController.Instance.OnLevelSelected(level); });
            levelButtonObject.SetActive(true);
        }
    }
}
