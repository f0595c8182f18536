/*
 * Tints this object's material with a color picked at random from skins at start.
 */
using System;
using UnityEngine;

public class SkinColors : MonoBehaviour
{
    public Color[] skins;

    // Use this for initialization
    void Start()
    {
        GetComponent<MeshRenderer>().material.color = skins[UnityEngine.Random.Range(0, skins.Length)];
    }
}
