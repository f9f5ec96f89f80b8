using UnityEngine;

[System.Serializable]
public class CheckpointControl : MonoBehaviour{
	public int PuzzleID;
	// Use this for initialization
	public void Start () {
	
	}
	
	// Update is called once per frame
	public void Update () {
	
	}
}
