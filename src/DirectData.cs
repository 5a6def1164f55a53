/*
 * Drives a navigation button. It is shown only when a scene name is set and no speech is active, a
 * click loads that scene unless the game is paused, and hovering shows a tip.
 */
using AC;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class DirectData : MonoBehaviour {
  public string direct;//up down left right
  public string sceneName;
  public Button button;
  Color oldColor;  
    void Start() {
    // Kept so OnMouseUp can restore the button's colour.
    oldColor = button.image.color;  
    }

  void Update() {
    if (sceneName != null && sceneName.Length >0) {
      if (GlobalVariablesManager.IsOnSpeech()) {
        button.gameObject.SetActive(false);
        return;
      }
      button.gameObject.SetActive(true);
    } else {
      button.gameObject.SetActive(false);
    }

  }

  public void OnClick() {
    if (KickStarter.stateHandler.gameState == GameState.Paused)
    {
      return;
    }

    if (sceneName != null && sceneName.Length > 0) {
            Debug.Log("Goto scene direct=" + direct + ",sceneN=" + sceneName);
            SceneManager.LoadScene(sceneName);
    }

  }

  public void OnMouseEnter() {
    // Stores the translated scene name under the key of this object's GlobalDataManager, so the
    // tip's ${scene_name} placeholder is filled only when that key is scene_name.
    GetComponent<GlobalDataManager>().SetData(UITranslatePage.DoTranslate(sceneName));
    GlobalTipManager.GetInst().OnShow("goto ${scene_name}");

  }

  public void OnMouseExit() {
    GlobalTipManager.GetInst().OnHide();
  }

  private void OnMouseUp() {
    Debug.Log("Goto scene 4");
      button.image.color = oldColor;
  }
}
