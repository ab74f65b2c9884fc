using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShipMove : MonoBehaviour
{
    public Vector3 speed = new Vector3(0, 0, 100);
    public float destroyDelay = 10.0f;
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(DestroyShip());
    }

    // Update is called once per frame
    void Update()
    {
        // Scaled by frame time, so speed is in units per second, e.g. 100 along z moves 100 units
        // each second.
        transform.position = transform.position + Time.deltaTime * speed;
    }

    /// <summary>
    /// DestroyShip() function destroys ship after a given delay
    /// </summary>
    IEnumerator DestroyShip()
    {
        // The ship always removes itself after destroyDelay seconds, wherever it is.
        yield return new WaitForSeconds(destroyDelay);
        Destroy(this.gameObject);
    }
}
