/*
 * Sets the animator's Run flag after wait seconds, and destroys the object once its local z rises
 * above zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class video_knight : MonoBehaviour {
    public float wait;
    void Start() {
        StartCoroutine(Chop());
    }

    void Update() {
        if (transform.localPosition.z > 0)
            Destroy(gameObject);
    }

    IEnumerator Chop() {
        yield return new WaitForSeconds(wait);
        GetComponent<Animator>().SetBool("Run", true);
    }
}
