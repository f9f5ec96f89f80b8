/*
 * Setup moves every child up to this object's parent, then destroys the object, leaving its
 * children in place.
 */
using UnityEngine;

[System.Serializable]
public class TileAreaHandler : MonoBehaviour {
	// Use this for initialization
	public virtual void Start ()
	{
	
	}
	
	public virtual void Setup ()
	{
		while ( transform.childCount > 0 )
		{
			transform.GetChild(0).parent = transform.parent;
		}
		
		Destroy(gameObject);
		Destroy(this);
	}
}
