/*
 * Hides the assigned canvas on Awake; the canvas field must be set in the inspector.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class VersionBlocker : MonoBehaviour {

    [SerializeField] private GameObject canvas;

	// Use this for initialization
	void Awake () {
        canvas.SetActive(false);
	}
	
}
