/*
 * Sits on each rock GenerateRock builds and lets the player collect it. When the player is in
 * range and left-clicks while the inventory has room, the rock's shape and fuel go onto the
 * inventory lists, its spawner's Respawn starts and the rock is destroyed.
 */
using UnityEngine;
using System.Collections;

public class ResourceController : MonoBehaviour {
    public const string sRock = "1";
    public Transform player;
    public float range;
    public float strength;
    public int fuel;
    JetPackMovement pJetPack;
    Inventory pInventory;
    public TextAsset myShape;
    public Color myCol;

    // Use this for initialization
    void Start() {
        player = GameObject.FindGameObjectWithTag("Player").transform;
        pJetPack = player.GetComponent<JetPackMovement>();
        pInventory = player.GetComponent<Inventory>();
        StartCoroutine("WaitToColor");
    }

    // Update is called once per frame
    void Update() {
        GetCollected();
    }

    void GetCollected() {
        if(FindPlayer() && Input.GetMouseButtonDown(0) && pInventory.inventoryContents.Count < pInventory.iTotal) {
            pInventory.inventoryContents.Add(myShape);
            pInventory.fuels.Add(fuel);
            // The coroutine runs on the spawner, so it keeps going after this rock is destroyed.
            transform.parent.GetComponent<GenerateRock>().StartCoroutine("Respawn");
            Destroy(gameObject);

        }
    }

    bool FindPlayer() {
        float sDist = (player.position - transform.position).sqrMagnitude;
        // range is compared with squared distance, so range 9 means within 3 units.
        if(sDist < range) {
            return true;
        }
        else {
            return false;
        }
        
    }

    IEnumerator WaitToColor() {
        yield return new WaitForSeconds(0.1f);
        foreach(Transform child in transform) {
            // Uses the same darkening as inventory pieces: 1/16 per fuel unit below 16.
            Color newCol = new Color(myCol.r - (16 - fuel) * 0.0625f, myCol.g - (16 - fuel) * 0.0625f, myCol.b - (16 - fuel) * 0.0625f, myCol.a);
            child.GetComponent<MeshRenderer>().material.color = newCol;
        }
    }
}
