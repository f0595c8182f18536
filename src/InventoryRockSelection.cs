/*
 * Controls one inventory piece. Once Inventory marks it picked up, right click turns it 90 degrees
 * about local z and a left drag moves it on a plane facing the player. On release the piece is
 * deposited if every block's forward ray hits a GridSpace, and otherwise it is just let go.
 * Depositing hands the piece to the jet pack, removes its shape and fuel from the inventory lists
 * and snaps it onto the grid space ahead. Pressing on a piece already inserted takes it back out
 * of the jet pack.
 */
using UnityEngine;
using System.Collections;

public class InventoryRockSelection : MonoBehaviour {
    public bool pickedUp;
    public bool inserted;
    Vector3 targetPos;
    Inventory myInventory;
    JetPackMovement myJetPack;
    HouseKeeping myHouseKeeping;
    public Transform player;
    public float mSpeed;
    public Transform myParent;
    Ray ray;
    RaycastHit hit;
    Transform objectToDrag;
    Plane dragPlane;
    Vector3 dragPlaneNormal = Vector3.right;
    float distanceToDragPlane;
    public int childCount;
    public int fuel;
    public string type;
    public TextAsset myShape;
    public Color myCol;

    // Use this for initialization
    void Start() {
        player = GameObject.FindGameObjectWithTag("Player").transform;
        myInventory = player.GetComponent<Inventory>();
        myJetPack = player.GetComponent<JetPackMovement>();
        myHouseKeeping = Camera.main.GetComponent<HouseKeeping>();


        // The drag plane's normal is the player's facing at the moment this piece starts.
        dragPlaneNormal = player.transform.forward;

        childCount = transform.childCount;
        StartCoroutine("GetColor");
    }

    // Update is called once per frame
    void Update() {
        if(pickedUp) {
            if(Input.GetMouseButtonDown(1)) {
                transform.localEulerAngles += new Vector3(0, 0, 90);
            }
            //Determines what object we are dragging around.
            if(Input.GetMouseButtonDown(0)) {
                objectToDrag = transform;
                // The plane passes through the piece's current position, so dragging keeps it at
                // the same depth along the player's forward.
                dragPlane = new Plane(dragPlaneNormal, objectToDrag.position);
                // Lifting a piece that is on the grid first takes its fuel and strength back out
                // of the jet pack.
                if(inserted) {
                    inserted = false;
                    myJetPack.RemoveResource(gameObject);
                }
            }
            //holds that bitch!
            if(Input.GetMouseButton(0)) {
                ray = Camera.main.ScreenPointToRay(Input.mousePosition);

                // Plane.Raycast returns false when the ray misses the plane, leaving the piece
                // where it is.
                if(objectToDrag && dragPlane.Raycast(ray, out distanceToDragPlane)) {
                    objectToDrag.position = ray.GetPoint(distanceToDragPlane);
                }
            }
            GetVotes();
            //Letting it down!
            if(Input.GetMouseButtonUp(0)) {
                if(GetVotes()) {
                    print("DEPOSITED");
                    myJetPack.GainResource(gameObject);
                    myInventory.grabbing = false;
                    pickedUp = false;
                    myInventory.inventoryContents.Remove(myShape);
                    myInventory.fuels.Remove(fuel);
                    // Casts 5 units along local forward from the piece's centre. On a GridSpace
                    // hit, the piece takes that space's position and becomes its child, which also
                    // takes it out from under inventoryObj.
                    if(Physics.Raycast(transform.position, transform.forward, out hit, 5) && hit.collider.tag == "GridSpace") {
                        inserted = true;
                        transform.position = hit.collider.transform.position;
                        transform.parent = hit.collider.transform;
                    }
                }
                else {
                    myInventory.grabbing = false;
                    pickedUp = false;
                }
            }
        }
    }

    /// <summary>
    /// True only when every child block's RayForward sees a GridSpace. A piece with no children
    /// also returns true, since 0 equals 0.
    /// </summary>
    bool GetVotes() {
        childCount = transform.childCount;
        int counter = 0;
        foreach(Transform child in transform) {
            if(child.GetComponent<RockChunkHandler>().RayForward()) {
                counter++;
            }
        }
        if(counter == childCount) {

            return true;
        }
        else {

            return false;
        }
    }

    public void LoseFuel() {
        // Each fuel unit lost darkens every block by 1/16 in red, green and blue, the same step
        // GetColor uses.
        fuel--;
        foreach(Transform child in transform) {
            Color newCol = child.GetComponent<MeshRenderer>().material.color;
            newCol = new Color(newCol.r - 0.0625f, newCol.g - 0.0625f, newCol.b - 0.0625f, newCol.a);
            child.GetComponent<MeshRenderer>().material.color = newCol;
        }
    }

    IEnumerator GetColor() {
        yield return new WaitForSeconds(0.1f);
        foreach(Transform child in transform) {
            // The colour is myCol darkened by 1/16 per fuel unit below 16. Fuel 12 takes 0.25 off
            // each channel, and fuel 16 keeps myCol.
            Color newCol = new Color(myCol.r - (16 - fuel) * 0.0625f, myCol.g - (16 - fuel) * 0.0625f, myCol.b - (16 - fuel) * 0.0625f, myCol.a);
            child.GetComponent<MeshRenderer>().material.color = newCol;
        }
    }
}
