/*
 * A trigger volume that ends the run when the player enters it. The first entry sets ending and
 * starts EndScreen, which frees and spins the rigid body, sets the jet pack's inSpace so flight
 * and steering stop, shows the message after three seconds and reloads the current level two
 * seconds later.
 */
using UnityEngine;
using System.Collections;

public class DeathScreen : MonoBehaviour {
    //Variables
    public UnityEngine.UI.Text endText;
    public bool ending;
    public Rigidbody rigBod;
    public JetPackMovement jetPack;

    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }

    IEnumerator EndScreen() {
        rigBod.constraints = RigidbodyConstraints.None;
        rigBod.AddTorque(new Vector3(0.7f, 0.2f, 0.5f) * 15, ForceMode.Impulse);
        jetPack.inSpace = true;
        yield return new WaitForSeconds(3);
        endText.text = "You died of poison gas";
        endText.enabled = true;
        yield return new WaitForSeconds(2);
        Application.LoadLevel(Application.loadedLevel);
    }

    void OnTriggerEnter(Collider coll) {
        // ending keeps later trigger entries from starting the sequence again.
        if(coll.tag == "Player" && !ending) {
            ending = true;
            StartCoroutine("EndScreen");
        }
    }
}
