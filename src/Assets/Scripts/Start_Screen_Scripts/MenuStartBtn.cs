/*
 * Drives a start-menu button: Start raises its child text's sorting order, the sprite swaps as the
 * mouse enters and leaves, and a click asks the "GameController" object to begin the game.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

[System.Serializable]
public class MenuStartBtn :MonoBehaviour{
public	Sprite rolloverSprite; //menu highlight images
public	Sprite defaultSprite;
 public void Start () {
	transform.Find("startText").gameObject.GetComponent<Renderer>().sortingOrder = 4;
	}

	public void OnMouseEnter(){ //highlight mouse
	GetComponent<SpriteRenderer>().sprite = rolloverSprite;
}
 public void OnMouseExit(){ //unhighlight mouse
	GetComponent<SpriteRenderer>().sprite = defaultSprite;
	}
	public void OnMouseUpAsButton(){ //button to lauch game
	GameObject.Find("GameController").GetComponent<GameController>().BeginGame();
	}
}
