/*
 * Holds shared data that other scripts reach through Camera.main. GenerateRock chooses from the
 * four shape pools by height band, and JetPackMovement looks up in resourceTypes how much jet-pack
 * strength each rock type adds or removes.
 */
using UnityEngine;
using System.Collections.Generic;

public class HouseKeeping : MonoBehaviour {
    public Dictionary<string, float> resourceTypes;
    public TextAsset[] sShape;
    public TextAsset[] dShape;
    public TextAsset[] tShape;
    public TextAsset[] qShape;
    
    // Use this for initialization
    void Start () {
        resourceTypes = new Dictionary<string, float>();
        resourceTypes.Add("GroundResource", 0.015f);
        resourceTypes.Add("TreeResource", 0.05f);
        resourceTypes.Add("MountainResource", 0.1f);
        resourceTypes.Add("CloudResource", 0.2f);
    }
    
    // Update is called once per frame
    void Update () {
    }
}
