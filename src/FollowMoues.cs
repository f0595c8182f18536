using UnityEngine;

public class FollowMoues : MonoBehaviour {
    //Variables
    public Transform player;
    Vector3 targetPos;

    // Use this for initialization
    void Start() {

        player = GameObject.FindGameObjectWithTag("Player").transform;

    }

    // Update is called once per frame
    void Update() {
        Follow();
    }

    /*This function moves the object to the mouse position */
    void Follow() {
        Vector3 mousePos = Input.mousePosition;

        // Depth equals the camera's distance to this object, so it stays on its current depth
        // plane.
        mousePos.z = transform.position.z - Camera.main.transform.position.z;
        transform.position = Camera.main.ScreenToWorldPoint(mousePos);
    }
}
