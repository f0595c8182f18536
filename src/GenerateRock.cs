/*
 * Builds one collectable rock at this spawner. Start picks a pool of shape files from HouseKeeping
 * by the spawner's height band and takes a random shape from it. RockGeneration then creates a
 * parent object under the spawner and places one rockPrefab per marked cell, spread over several
 * frames. After that it shrinks and randomly turns the rock, and gives its ResourceController the
 * shape and a fuel amount for the same band. Respawn reruns Start after waitTime.
 */
using UnityEngine;
using System.Collections;
using System.Text.RegularExpressions;
using System.Collections.Generic;

public class GenerateRock : MonoBehaviour {
    public const string sRock = "1";
    public TextAsset[] myShapePool;
    public TextAsset myShape;
    public GameObject rockPrefab;
    public GameObject rockMomma;
    public float gLevel;
    public float tLevel;
    public float mLevel;
    public float cLevel;
    public float waitTime;
    public int gFuel;
    public int tFuel;
    public int mFuel;
    public int cFuel;

    // Use this for initialization
    void Start () {
        // Bands are half-open. With gLevel 0 and tLevel 10, y = 10 falls in the second band, not
        // the first. Every height at or above cLevel takes the last pool.
        if(transform.position.y >= gLevel && transform.position.y < tLevel) {
            myShapePool = Camera.main.GetComponent<HouseKeeping>().sShape;
        }
        else if(transform.position.y >= tLevel && transform.position.y < mLevel) {
            myShapePool = Camera.main.GetComponent<HouseKeeping>().dShape;
        }
        else if(transform.position.y >= mLevel && transform.position.y < cLevel) {
            myShapePool = Camera.main.GetComponent<HouseKeeping>().tShape;
        }
        else if(transform.position.y >= cLevel) {
            myShapePool = Camera.main.GetComponent<HouseKeeping>().qShape;
        }

        // With int bounds, Random.Range excludes the maximum, so the index runs from 0 to
        // Length-1. A one-element pool takes index 0 directly.
        if(myShapePool.Length > 1) {
            myShape = myShapePool[Random.Range(0, myShapePool.Length)];
        }
        else {
            myShape = myShapePool[0];
        }
        StartCoroutine("RockGeneration");
    }
	
	// Update is called once per frame
	void Update () {
	}

    IEnumerator RockGeneration() {
        
        GameObject momma = (GameObject)Instantiate(rockMomma, transform.position, Quaternion.identity);
        momma.tag = "mom";
        momma.transform.position = transform.position;
        momma.transform.parent = transform;
        string[][] myLevel = ReadFile(myShape.text);
        // Row y of the file goes y units below the spawner and column x goes x units to its right.
        // The column count comes from the first row.
        for(int y = 0; y < myLevel.Length; y++) {
            for(int x = 0; x < myLevel[0].Length; x++) {
                // Cells are space-separated tokens. Only a token equal to sRock makes a block; any
                // other token leaves a gap.
                switch(myLevel[y][x]) {
                    case sRock:
                        GameObject nRock = (GameObject)Instantiate(rockPrefab, new Vector3(transform.position.x + x, transform.position.y - y, transform.position.z), Quaternion.identity);
                        nRock.transform.parent = momma.transform;

                        break;
                    default:
                        break;
                }
            }
            // Yields after each row, so one shape is built over several frames.
            yield return new WaitForSeconds(0.00005f);

        }
        // Scaling comes after placement, so the one-unit block spacing shrinks with the rock to
        // 0.3.
        momma.transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);
        momma.transform.eulerAngles = new Vector3(Random.Range(0, 360), Random.Range(0, 360), Random.Range(0, 360));
        momma.GetComponent<ResourceController>().myShape = myShape;
        // Fuel follows the same height bands as the pool choice in Start.
        if(transform.position.y >= gLevel && transform.position.y < tLevel) {
            momma.GetComponent<ResourceController>().fuel = gFuel;
        }
        else if(transform.position.y >= tLevel && transform.position.y < mLevel) {
            momma.GetComponent<ResourceController>().fuel = tFuel;
        }
        else if(transform.position.y >= mLevel && transform.position.y < cLevel) {
            momma.GetComponent<ResourceController>().fuel = mFuel;
        }
        else if(transform.position.y >= cLevel) {
            momma.GetComponent<ResourceController>().fuel = cFuel;
        }
    }

    string[][] ReadFile(string file) {
        // Lines are split on CRLF and cells on single spaces, giving a jagged array of string
        // tokens.
        string[] lines = Regex.Split(file, "\r\n");
        string[][] valueArray = new string[lines.Length][];
        for(int i = 0; i < lines.Length; i++) {
            valueArray[i] = Regex.Split(lines[i], " ");
        }
        return valueArray;
    }
    
    /// <summary>
    /// ResourceController starts this on the spawner when its rock is collected. Calling Start
    /// again picks a fresh shape and builds a new rock.
    /// </summary>
    IEnumerator Respawn() {
        yield return new WaitForSeconds(waitTime);
        Start();
    }
}
