using UnityEngine;
using System.Collections;

public class ExhaustSpawner : MonoBehaviour {
    public float spawnRate;
    public bool spawning;
    public GameObject exhaustObj;
    public JetPackMovement myJetPack;

    // Use this for initialization
    void Start() {
    }

    // Update is called once per frame
    void Update() {
        //Spawn Exhaust, start Exhaust Coroutine
        if(Input.GetKeyDown(KeyCode.Space) && !spawning && myJetPack.fuelTime > 0 && !myJetPack.inSpace) {
            spawning = true;
            StartCoroutine("SpawnExhaust");
        }
        //Stop Exhaust, Stop Coroutine Completely
        else if(Input.GetKeyUp(KeyCode.Space) || myJetPack.fuelTime <= 0 || myJetPack.inSpace) {
            spawning = false;
            // Stopping by name ends the running link of the chain, and because each link restarts
            // by the same name the whole chain stops.
            StopCoroutine("SpawnExhaust");
        }

    }

    IEnumerator SpawnExhaust() {
        Instantiate(exhaustObj, transform.position, Quaternion.identity);
        yield return new WaitForSeconds(spawnRate);
        // Re-starts itself by name so StopCoroutine("SpawnExhaust") can stop it.
        StartCoroutine("SpawnExhaust");
    }
}
