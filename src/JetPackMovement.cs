/*
 * Runs the player's jet pack and fall death. Each frame Packing checks ground contact, starts Die
 * on a hard landing, sets rigid-body constraints, and sets upward velocity to packStrength while
 * Space is held and fuelTime is left. Rocks deposited from the inventory are tracked in the
 * parallel lists currentResources and currentResourceAmounts. GainResource and RemoveResource add
 * or subtract a rock's fuel in fuelTime and its type's strength in packStrength. Pressing Space
 * starts UseFuel, which burns one unit per second until the key is released.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class JetPackMovement : MonoBehaviour {
    public float packStrength;
    public float fuelTime;
    public Vector3 gravity;
    public bool jetPacking;
    Rigidbody rigbod;
    public bool grounded;
    public bool wasGrounded;
    /// <summary>
    /// Set by Die and by DeathScreen. While it is true, thrust, fuel use, exhaust, camera follow
    /// and player steering all stop.
    /// </summary>
    public bool inSpace;
    public bool dead;
    public Text endText;
    public List<string> currentResourceNames;
    public List<int> currentResourceAmounts;
    public List<GameObject> currentResources;
    HouseKeeping myHouse;

    // Use this for initialization
    void Start() {
        rigbod = GetComponent<Rigidbody>();
        myHouse = Camera.main.GetComponent<HouseKeeping>();
        currentResourceNames = new List<string>();
        currentResourceAmounts = new List<int>();
        currentResources = new List<GameObject>();
        Physics.gravity = gravity;

    }

    // Update is called once per frame
    void Update() {
        Packing();
    }

    void Packing() {
        grounded = CheckGrounded();
        // Only the first frame of contact counts as a landing. If vertical speed is then -0.45 or
        // lower, for example -0.5, Die starts once.
        if(grounded && !wasGrounded) {
            if(rigbod.velocity.y <= -0.45f && !dead) {
                StartCoroutine("Die");
            }
        }
        wasGrounded = grounded;
        if(!grounded && !inSpace) {
            rigbod.constraints = RigidbodyConstraints.None;
            rigbod.constraints = RigidbodyConstraints.FreezeRotation;
        }
        else if(grounded && !inSpace) {
            rigbod.constraints = RigidbodyConstraints.FreezePositionY;
            rigbod.constraints = RigidbodyConstraints.FreezeRotation;
        }
        if(Input.GetKey(KeyCode.Space) && fuelTime > 0 && !inSpace) {
            // Sets vertical speed outright instead of adding force, so the climb rate equals
            // packStrength.
            rigbod.velocity = new Vector3(rigbod.velocity.x, packStrength, rigbod.velocity.z);
        }
        if(Input.GetKeyDown(KeyCode.Space) && currentResources.Count > 0 && !inSpace) {
            rigbod.constraints = RigidbodyConstraints.None;
            rigbod.constraints = RigidbodyConstraints.FreezeRotation;
            StartCoroutine("UseFuel");

        }
        else if(Input.GetKeyUp(KeyCode.Space) || inSpace) {
            StopCoroutine("UseFuel");
        }

    }

    private bool CheckGrounded() {
        RaycastHit hit;
        // Grounded means something lies within 1 unit along the player's down axis.
        return (Physics.Raycast(transform.position, -transform.up, out hit, 1.0f));
    }

    public void GainResource(GameObject incomingObj) {
        currentResources.Add(incomingObj);
        currentResourceAmounts.Add(incomingObj.GetComponent<InventoryRockSelection>().fuel);
        // fuelTime holds the deposited fuel total, and UseFuel lowers it by one each second.
        fuelTime += incomingObj.GetComponent<InventoryRockSelection>().fuel;
        packStrength += myHouse.resourceTypes[incomingObj.GetComponent<InventoryRockSelection>().type];
    }

    public void RemoveResource(GameObject incomingObj) {
        // The amount goes at the rock's own index, so the two lists stay in step.
        currentResourceAmounts.RemoveAt(currentResources.IndexOf(incomingObj));
        currentResources.Remove(incomingObj);
        fuelTime -= incomingObj.GetComponent<InventoryRockSelection>().fuel;
        packStrength -= myHouse.resourceTypes[incomingObj.GetComponent<InventoryRockSelection>().type];
    }

    IEnumerator UseFuel() {
        //CONSUME
        // The chain ends quietly once the last rock has run out.
        if(currentResources.Count == 0) {
            yield break;
        }
        // Picks the rock with the least fuel, taking the first index on ties: amounts [5, 3, 3]
        // choose index 1.
        int lowest = 10000;
        int index = 0;
        for(int i = 0; i < currentResources.Count; i++) {
            if(currentResourceAmounts[i] < lowest) {
                lowest = currentResourceAmounts[i];
                index = i;
            }
        }

        currentResourceAmounts[index]--;
        currentResources[index].GetComponent<InventoryRockSelection>().LoseFuel();
        // A rock that reaches zero gives back its strength, leaves both lists and is destroyed.
        if(currentResourceAmounts[index] <= 0) {
            packStrength -= myHouse.resourceTypes[currentResources[index].GetComponent<InventoryRockSelection>().type];
            currentResourceAmounts.Remove(currentResourceAmounts[index]);
            GameObject onItsWayOut = currentResources[index];
            currentResources.Remove(currentResources[index]);
            Destroy(onItsWayOut);
        }
        fuelTime--;
        // Each pass waits a second and then starts itself again. Burning continues until Packing
        // stops it on key release or when inSpace is set.
        yield return new WaitForSeconds(1);
        StartCoroutine("UseFuel");
    }

    IEnumerator Die() {
        dead = true;
        // Freeing all constraints lets the body tumble. inSpace then shuts off the other controls
        // before the message and the reload.
        rigbod.constraints = RigidbodyConstraints.None;
        inSpace = true;
        yield return new WaitForSeconds(3);
        endText.text = "You fell to death";
        endText.enabled = true;
        yield return new WaitForSeconds(2);
        Application.LoadLevel(Application.loadedLevel);
    }
}
