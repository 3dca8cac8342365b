using UnityEngine;

/// <summary>
/// Has no behaviour; the throw scripts move and rotate the main camera directly.
/// </summary>
public class CameraScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnGUI() {

	}

}
