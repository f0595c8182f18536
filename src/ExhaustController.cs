/*
 * Drives one exhaust puff. Each frame it moves down at mSpeed per second, lowers its material
 * alpha by alphaRate and grows every axis by growRate, and it destroys itself once alpha reaches
 * zero. Start jitters both rates so puffs differ.
 */
using UnityEngine;

public class ExhaustController : MonoBehaviour {
    //Variables
    public float mSpeed;
    public float alphaRate;
    public float growRate;

    // Use this for initialization
    void Start() {
        //Randomize a bit!
        float randomGrow = Random.Range(-0.05f, 0.05f);
        growRate += randomGrow;

        float randomAlpha = Random.Range(-0.005f, 0.005f);
        alphaRate += randomAlpha;
    }

    // Update is called once per frame
    void Update() {
        transform.Translate(Vector3.down * (mSpeed * Time.deltaTime));
        Color newAlpha = GetComponent<MeshRenderer>().material.color;
        // The fade is per frame, not scaled by time: starting at alpha 1 with alphaRate 0.02, the
        // puff lasts about 50 frames.
        newAlpha = new Color(newAlpha.r, newAlpha.g, newAlpha.b, newAlpha.a - alphaRate);
        GetComponent<MeshRenderer>().material.color = newAlpha;
        transform.localScale = new Vector3(transform.localScale.x + growRate,
                                    transform.localScale.y + growRate,
                                    transform.localScale.z + growRate);
        if(newAlpha.a <= 0) {
            Destroy(gameObject);
        }
    }
}
