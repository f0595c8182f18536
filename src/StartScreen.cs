/*
 * Removes this object once it has been on screen and then leaves view.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StartScreen : MonoBehaviour
{
    public bool canDie;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // canDie flips on the first visible frame, so unless it was already set, an object that is
        // never seen is kept.
        if (!GetComponent<MeshRenderer>().isVisible && canDie)
        {
            Destroy(gameObject);
        }
        else if (GetComponent<MeshRenderer>().isVisible)
        {
            canDie = true;
        }
    }

    IEnumerator Die()
    {
        yield return new WaitForSeconds(1);
        canDie = true;
    }
}
