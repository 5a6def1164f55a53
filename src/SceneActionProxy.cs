/*
 * Call runs actionListAsset if it is set, otherwise actionList, but runs neither while checkPause
 * is on and the game is paused.
 */
using AC;
using UnityEngine;

public class SceneActionProxy : MonoBehaviour
{
	public ActionListAsset actionListAsset;

	public ActionList actionList;

	public bool checkPause = true;

	void Start()
	{
	}

	void Update()
	{
	}

	public void Call()
	{
		GameState state = KickStarter.stateHandler.gameState;
		if (checkPause && state == GameState.Paused) {
			return;
		}
		if (actionListAsset != null) {
			actionListAsset.Interact();
			return;
		}
		if (actionList != null) {
			actionList.Interact();
			return;
		}
	}
}
