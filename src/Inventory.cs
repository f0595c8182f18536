/*
 * Keeps the player's collected rocks as two parallel lists, shape files and fuel amounts, and
 * shows them as pieces the player can pick up. E toggles the view. Opening runs DisplayInventory,
 * which lays out one piece per entry in rows of three by moving the grandma anchor and starting
 * RockGeneration for each. Closing rebuilds both lists from the pieces still under inventoryObj.
 * While the view is open, a left click on a RockSelector piece marks it picked up so
 * InventoryRockSelection drags it, and a piece taken back off the grid is re-added to the
 * contents.
 */
using UnityEngine;
using System.Collections;
using System.Text.RegularExpressions;
using System.Collections.Generic;

public class Inventory : MonoBehaviour {
    public const string sRock = "1";
    public List<TextAsset> inventoryContents;
    public List<int> fuels;
    public float gridSpacing;
    public int counter = 0;
    /// <summary>
    /// Index into fuels for the next piece RockGeneration builds. It advances once per piece and is
    /// reset on close, so pieces take their fuels in list order.
    /// </summary>
    public int fCounter;
    /// <summary>
    /// Maximum number of entries, checked by ResourceController before it adds a rock.
    /// </summary>
    public int iTotal;
    public bool inventoryOpen;
    public GameObject rockPrefab;
    public GameObject rockSelector;
    /// <summary>
    /// Anchor whose position marks where the next displayed piece is created; it is made in Start.
    /// </summary>
    public GameObject grandma;
    public Transform inventoryObj;
    Ray ray;
    RaycastHit hit;
    public bool grabbing;
    public GameObject currentObjInHand;

    // Use this for initialization
    void Start() {
        grandma = new GameObject();
        grandma.transform.position = inventoryObj.position;
    }

    // Update is called once per frame
    void Update() {
        //Call to open
        if(Input.GetKeyDown(KeyCode.E)) {
            //Open inventory
            if(!inventoryOpen) {
                inventoryOpen = true;
                StartCoroutine("DisplayInventory");
            }
            //Close inventory
            else if(inventoryOpen) {
                // Closing stops a display still being built and destroys every displayed piece;
                // unplaced ones are rebuilt from the lists on next open.
                StopCoroutine("DisplayInventory");
                StopCoroutine("RockGeneration");
                CloseInventory();
                inventoryOpen = false;
            }
        }

        if(inventoryOpen) {
            //Find an object in front of the camera
            ray = Camera.main.ScreenPointToRay(Input.mousePosition);

            // Raycast is evaluated first, so hit is only read when something was hit.
            if(Physics.Raycast(ray, out hit) && hit.collider.tag == "RockSelector" && Input.GetMouseButtonDown(0)) {
                grabbing = true;
                currentObjInHand = hit.collider.gameObject;
                hit.collider.gameObject.GetComponent<InventoryRockSelection>().pickedUp = true;
                // A piece with another parent sits on a grid space. Taking it back re-parents it
                // to inventoryObj, re-adds its shape and shifts it by -0.15 on local z.
                if(hit.collider.transform.parent != inventoryObj) {
                    hit.collider.transform.parent = inventoryObj;
                    inventoryContents.Add(hit.collider.gameObject.GetComponent<InventoryRockSelection>().myShape);
                    hit.collider.transform.localPosition += new Vector3(0, 0, -0.15f);
                }
            }
        }
    }

    IEnumerator DisplayInventory() {
        grandma.transform.position = inventoryObj.position;
        counter = 1;
        int i = 0;
        float yOffset = 0;
        float storeX = grandma.transform.position.x;
        float storeZ = grandma.transform.position.z;
        // A copy, since pieces grabbed back or placed change the contents while this runs.
        foreach(TextAsset tA in inventoryContents.ToArray()) {

            // After three pieces the anchor returns to the first column and drops 0.5, so entries
            // 0 to 2 form the first row and entry 3 starts the second.
            if(i > 2) {
                i = 0;
                yOffset = 0.5f;
                grandma.transform.position = new Vector3(storeX, grandma.transform.position.y - yOffset, storeZ);
            }

            // Started by name with tA as its argument, so Update can stop it by name when the view
            // closes.
            StartCoroutine("RockGeneration", tA);

            yOffset = 0;
            // Each piece is created at the anchor as soon as its coroutine starts. After the
            // 0.05-second spacing, the anchor moves one gridSpacing along the player's right.
            yield return new WaitForSeconds(0.05f);
            
            Vector3 yPos = new Vector3(grandma.transform.position.x, grandma.transform.position.y - yOffset, grandma.transform.position.z);
            grandma.transform.position = yPos + transform.right * gridSpacing;
            i++;
            counter++;
        }
    }

    void CloseInventory() {
        // Contents and fuels are rebuilt from what remains under inventoryObj, in its order, then
        // the contents not displayed and as many fuels from the end of the list; fCounter restarts
        // for the next display.
        List<TextAsset> notDisplayed = inventoryContents;
        List<int> oldFuels = fuels;
        inventoryContents = new List<TextAsset>();
        fuels = new List<int>();
        fCounter = 0;
        // Pieces placed on grid spaces have been re-parented, so only unplaced pieces are read
        // back here.
        foreach(Transform child in inventoryObj.transform) {
            inventoryContents.Add(child.GetComponent<InventoryRockSelection>().myShape);
            // Remove drops only one matching entry, so two children with the same shape remove two
            // entries.
            notDisplayed.Remove(child.GetComponent<InventoryRockSelection>().myShape);
            fuels.Add(child.GetComponent<InventoryRockSelection>().fuel);
            Destroy(child.gameObject);
        }
        inventoryContents.AddRange(notDisplayed);
        // For example, with oldFuels [4, 7, 9] and one shape not displayed, GetRange(2, 1) keeps
        // [9].
        fuels.AddRange(oldFuels.GetRange(oldFuels.Count - notDisplayed.Count, notDisplayed.Count));
    }

    /// <summary>
    /// Builds one selectable piece at grandma's current position. It takes its type from words in
    /// the shape file's name and its fuel from fuels[fCounter], lays out blocks as GenerateRock
    /// does, and gives the piece one box collider per block so the selection raycast can hit it.
    /// </summary>
    IEnumerator RockGeneration(TextAsset incomingRock) {
        GameObject momma = (GameObject)Instantiate(rockSelector, grandma.transform.position, Quaternion.identity);
        momma.transform.parent = inventoryObj.transform;
        momma.GetComponent<InventoryRockSelection>().myShape = incomingRock;


        // The first matching word wins; a name containing none of them leaves type unset.
        if(incomingRock.name.Contains("Single")) {
            momma.GetComponent<InventoryRockSelection>().type = "GroundResource";
        }
        else if(incomingRock.name.Contains("Double")) {
            momma.GetComponent<InventoryRockSelection>().type = "TreeResource";
        }
        else if(incomingRock.name.Contains("Triple")) {
            momma.GetComponent<InventoryRockSelection>().type = "MountainResource";
        }
        else if(incomingRock.name.Contains("Quadruple")) {
            momma.GetComponent<InventoryRockSelection>().type = "CloudResource";
        }

        momma.GetComponent<InventoryRockSelection>().fuel = fuels[fCounter];
        fCounter++;

        string[][] myLevel = ReadFile(incomingRock.text);
        for(int y = 0; y < myLevel.Length; y++) {
            for(int x = 0; x < myLevel[0].Length; x++) {
                switch(myLevel[y][x]) {
                    case sRock:
                        // Placed from the piece itself, which stays put while the anchor moves on.
                        GameObject nRock = (GameObject)Instantiate(rockPrefab, new Vector3(momma.transform.position.x + x,
                                                                                            momma.transform.position.y - y,
                                                                                            momma.transform.position.z), Quaternion.identity);
                        nRock.transform.parent = momma.transform;

                        // Each block adds its own collider on the piece, centred at the block's
                        // local position and 0.1 deeper along z.
                        BoxCollider newBox = momma.AddComponent<BoxCollider>();

                        newBox.center = nRock.transform.localPosition;
                        newBox.size = new Vector3(newBox.size.x, newBox.size.y, newBox.size.z + 0.1f);
                        break;
                    default:
                        break;
                }
            }
            yield return new WaitForSeconds(0.00005f);

        }
        // Scale and rotation are applied only after every block is placed, so blocks are laid out
        // at one-unit spacing first.
        momma.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
        momma.transform.rotation = inventoryObj.rotation;
    }

    string[][] ReadFile(string file) {
        string[] lines = Regex.Split(file, "\r\n");
        string[][] valueArray = new string[lines.Length][];
        for(int i = 0; i < lines.Length; i++) {
            valueArray[i] = Regex.Split(lines[i], " ");
        }
        return valueArray;
    }


}
