/*
 * Moves and turns the player each frame, except while the inventory is open. Move translates in
 * local space by the horizontal and vertical input axes times mSpeed, applied per frame rather
 * than scaled by time. RotatePlayer yaws by horizontal mouse movement times rSpeed. While inSpace
 * is set, both ignore input.
 */
using UnityEngine;

public class PlayerMovement : MonoBehaviour {
    //Variables
    public float mSpeed;
    public float rSpeed;
    Rigidbody rigbod;
    Inventory myInventory;
    JetPackMovement myJetPack;


    // Use this for initialization
    void Start() {
        rigbod = GetComponent<Rigidbody>();
        myInventory = GetComponent<Inventory>();
        myJetPack = GetComponent<JetPackMovement>();

    }

    // Update is called once per frame
    void Update() {
        if(!myInventory.inventoryOpen) {
            Move();
            RotatePlayer();
        }
    }

    void Move() {
        // When inSpace is set, only the vertical component is kept and the input axes are ignored.
        Vector3 moveDir = new Vector3(0, rigbod.velocity.y, 0);
        if(!myJetPack.inSpace) {
            moveDir = new Vector3(Input.GetAxis("Horizontal") * mSpeed,
                                                    rigbod.velocity.y,
                                                    Input.GetAxis("Vertical") * mSpeed);
        }
        transform.Translate(moveDir);
    }

    void RotatePlayer() {
        if(!myJetPack.inSpace) {
            //Control character rotation
            float rotate = Input.GetAxis("Mouse X") * rSpeed;
            transform.Rotate(0, rotate, 0);
        }
    }
}
