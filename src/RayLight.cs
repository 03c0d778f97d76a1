using UnityEngine;

/// <summary>
/// Empty component; Start and Update do nothing, so it only marks the object.
/// </summary>
public class RayLight : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
