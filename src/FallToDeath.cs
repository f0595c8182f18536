using UnityEngine;

public class FallToDeath : MonoBehaviour {
    //Variables
    public float deathSpeed;
    private Rigidbody rigbod;

    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }
}
