using UnityEngine;

[System.Serializable]
public class PuzzlePauseSwitchHandler : MonoBehaviour
{
    // Called when a collider stops touching this object's collider; toggles the parent puzzle's pause when it was the player.
    public virtual void OnCollisionExit2D(Collision2D col)
    {
        // SwitchPause flips a state, so every exit by the player toggles it. The parent must carry
        // a Puzzle_Controller.
        if (col.collider.gameObject.tag == "Player")
            transform.parent.gameObject.GetComponent<Puzzle_Controller>().SwitchPause();

    }
}
