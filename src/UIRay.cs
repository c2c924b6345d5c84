/*
 * Every frame, casts a ray from the main camera along its view. While the fire input is down, it
 * calls DoInterface on each hit object named Back or Restart.
 */
using UnityEngine;

public class UIRay : MonoBehaviour {

    RaycastHit[] hit;
    Ray ray;
	void Start () {
	
	}
	
	void Update () {
        ray = new Ray(Camera.main.transform.position, Camera.main.transform.forward);
        hit = Physics.RaycastAll(ray);
        foreach (RaycastHit tempHit in hit)
        {
            if (Input.GetMouseButtonDown(0) || Input.GetAxis("Fire1") > 0.0f)
            {
                string name = tempHit.collider.name;
                if (name == "Back" || name == "Restart")
                {
                    tempHit.transform.GetComponent<UIInterface>().DoInterface();
                }
            }
        }
	}
}
