using UnityEngine;

/// <summary>
/// Empty component with no behavior yet.
/// </summary>
public class CmtUIScrollRect : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
