/*
 * Plays animation 9, then after three seconds disables the child camera and activates the cam
 * object, so the view moves to it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class video_man : MonoBehaviour {
    public GameObject blood;
    public GameObject cam;
    public bool if_cam = false;
    void Start() {
        GetComponent<Animator>().SetInteger("Animation_int", 9);
        StartCoroutine(back());
	}

    void Update() {
    }
    IEnumerator back() {
        yield return new WaitForSeconds(3);
        GetComponentInChildren<Camera>().enabled=false;
        cam.SetActive(true);
    }
}
