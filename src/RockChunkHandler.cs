/*
 * Lets a block of an inventory piece test for a grid space ahead. RayForward casts rayDist along
 * local forward and is true only when the first thing hit is tagged GridSpace.
 */
using UnityEngine;

public class RockChunkHandler : MonoBehaviour {
    public float rayDist;

    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }

    public bool RayForward() {
        RaycastHit hit;
        if(Physics.Raycast(transform.position, transform.forward, out hit, rayDist)) {
            if(hit.collider.tag == "GridSpace") {
                return true;
            }
            else {
                return false;
            }
        }
        else {
            return false;
        }
    }
}
