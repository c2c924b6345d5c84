/*
 * Loads the scene named Game on the frame the K key is pressed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class JieDu : MonoBehaviour {

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        if (Input.GetKeyDown(KeyCode.K))
        {
            SceneManager.LoadScene("Game");
        }
	}
}
