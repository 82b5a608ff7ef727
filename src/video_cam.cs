/*
 * Starts the camera at a fixed point, then moves it along its local Z: 0.02 per frame while world
 * z is at least 1.3, 0.005 while at least 0.3.
 */
using UnityEngine;

public class video_cam : MonoBehaviour {
    public video_man man;
    void Start() {
        transform.position = new Vector3(-0.11f, 0.16f, 0.3f);
    }

    void Update() {
		if (transform.position.z >= 1.3) {
			transform.Translate(new Vector3(0, 0, -0.02f));
		}
        else if (transform.position.z >= 0.3) {

            transform.Translate(new Vector3(0, 0, -0.005f));
        }
    }
}
