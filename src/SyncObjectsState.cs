/*
 * Every frame, copies world position, world rotation, local scale and active state from each
 * source transform to its target, skipping pairs where either end is unset.
 */
#pragma warning disable 0649
using UnityEngine;
using System.Collections.Generic;
using synctools;

public class SyncObjectsState : MonoBehaviour {
	public List<SyncTransform> syncTransforms = new List<SyncTransform>();

	void Update() {
		foreach(var module in syncTransforms){
			if (module.source != null && module.target != null) {
				module.target.position = module.source.position;
				module.target.rotation = module.source.rotation;
				module.target.localScale = module.source.localScale;
				module.target.gameObject.SetActive(module.source.gameObject.activeSelf);
			}
		}
	}
}
