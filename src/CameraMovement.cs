using UnityEngine;

/// <summary>
/// Third-person camera that follows the player, and parks at a fixed point while the inventory is
/// open.
/// </summary>
public class CameraMovement : MonoBehaviour {
    //Variables
    public Transform target;
    public Transform camPosObj;
    public float mSpeed;
    public float lSpeed;
    public float offset;
    public float height;
    public float vSpeed;
    public Transform player;
    public Transform inventoryPos;
    private Inventory myInventory;
    public JetPackMovement jetPack;

    // Use this for initialization
    void Start() {
        // Needs an object tagged "Player" carrying an Inventory, or Update throws every frame.
        player = GameObject.FindGameObjectWithTag("Player").transform;
        myInventory = player.GetComponent<Inventory>();

    }

    // Update is called once per frame
    void Update() {
        //Confines the cursor to the game window
        Cursor.lockState = CursorLockMode.Confined;

        if(!myInventory.inventoryOpen) {
            LookAtTarget();
            MoveCamera();
        }
        else {
            // While the inventory is open the camera snaps to inventoryPos and keeps only its yaw,
            // so the grid is seen level.
            transform.position = inventoryPos.position;
            transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);
        }
    }

    /*This function is used to make the camera always look at the player */
    void LookAtTarget() {
        Vector3 targetDir = (target.position - transform.position).normalized;
        Quaternion q = Quaternion.LookRotation(targetDir);
        // Slerp by deltaTime * lSpeed eases toward the target instead of snapping; above 1 per
        // frame it turns fully.
        transform.rotation = Quaternion.Slerp(transform.rotation, q, Time.deltaTime * lSpeed);
    }

    void MoveCamera() {
        if(!jetPack.inSpace) {
            // Mouse Y moves the anchor up or down, so the camera height follows the mouse.
            camPosObj.transform.Translate(new Vector3(0, -Input.GetAxis("Mouse Y") * (vSpeed * Time.deltaTime), 0));

            Vector3 targetPos = camPosObj.position;

            // Movement stops while inSpace is set, which both death coroutines set.
            transform.position = Vector3.Lerp(transform.position, targetPos, mSpeed * Time.deltaTime);
        }
    }
}
