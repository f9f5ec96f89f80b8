/*
 * Each frame, moves this object to the mouse's world position at z −5 and spins it 30 degrees per
 * second.
 */
using System;
using UnityEngine;

[Serializable]
public class targetingReticleHandler : MonoBehaviour {
	public void Start() {
	}
	public void Update() {
		transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		var reticlePosition = new Vector3(transform.position.x,transform.position.y,-5);
		transform.position = reticlePosition;
		transform.Rotate(Vector3.back * Time.deltaTime * 30);
	}
}
