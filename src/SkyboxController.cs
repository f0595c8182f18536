/*
 * Turns this object smoothly toward the target each frame and stages the ending as the target
 * rises above it. At 50 units higher the stars are shown. At 200 units the rigidbody floats free,
 * the jetpack switches to space mode, and one coroutine shows the end texts and then reloads the
 * scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SkyboxController : MonoBehaviour
{
    public Transform mLight;
    public Transform target;
    public float lSpeed;
    public bool ending = false;
    public GameObject[] stars;
    public Text endText;
    public Text endSubText;
    public Rigidbody rigBod;
    public JetPackMovement jetPack;

    void Start()
    {

    }

    void Update()
    {
        LookAtTarget();
    }

    void LookAtTarget()
    {
        Vector3 _direction = (target.position - transform.position).normalized;
        Quaternion _lookRotation = Quaternion.LookRotation(_direction);

        // A time-scaled Slerp covers a fraction of the remaining angle each frame, so the turn
        // eases out as it nears the target.
        transform.rotation = Quaternion.Slerp(transform.rotation,
            _lookRotation, Time.deltaTime * lSpeed);

        if (target.position.y > transform.position.y + 50)
        {
            foreach (GameObject g in stars)
            {
                g.SetActive(true);
            }
        }

        if (target.position.y > transform.position.y + 200)
        {
            rigBod.constraints = RigidbodyConstraints.None;
            rigBod.useGravity = false;
            rigBod.velocity = Vector3.zero;
            rigBod.AddTorque(new Vector3(0.2f, 0.05f, 0.1f), ForceMode.Impulse);
            jetPack.inSpace = true;
            // The 200-unit branch runs again every frame, so this flag keeps the end coroutine
            // from starting more than once.
            if (!ending)
            {
                ending = true;
                StartCoroutine("EndScreen");
            }
        }
    }

    IEnumerator EndScreen()
    {
        yield return new WaitForSeconds(3f);
        endText.enabled = true;
        yield return new WaitForSeconds(2f);
        endSubText.enabled = true;
        yield return new WaitForSeconds(0.5f);
        Application.LoadLevel(Application.loadedLevel);
    }
}
