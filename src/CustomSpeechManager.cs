/*
 * Exposes the last instance to start through GetInst and calls the speech-state check every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class CustomSpeechManager : MonoBehaviour {
  private static CustomSpeechManager inst;
  public static CustomSpeechManager GetInst() {
    return inst;
  }
  void Start() {
    inst = this;
  }

  void Update() {
    GlobalVariablesManager.IsOnSpeech();
  }
  void EndOfFrame() {
  }
}
