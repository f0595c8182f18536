using UnityEngine;

public class CloudMovement : MonoBehaviour {
    //Variables
    public float rSpeed;
    public Transform target;

    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {
        // Orbit axis passes through the target's height, so clouds circle at that level.
        Vector3 rotationOffset = new Vector3(0, target.position.y, 0);
        transform.RotateAround(Vector3.up, rotationOffset, rSpeed * Time.deltaTime);
    }
}
