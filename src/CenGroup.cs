/*
 * Every frame shows obj when PlayerVersion.isRiver is true, and hides it otherwise.
 */
using AC;
using UnityEngine;


public class CenGroup : MonoBehaviour
{
    public GameObject obj;

	void Start()
	{
	}

	void Update()
	{
		if(PlayerVersion.isRiver){
			obj.SetActive(true);
			return;
		}

		obj.SetActive(false);
	}
}
