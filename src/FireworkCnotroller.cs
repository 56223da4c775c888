/*
 * Drives a firework: it polls its x position once a second, and once x passes -2 it shows the
 * shoot object. It then shows the fire object after 1 to 3 seconds, hides both 3 seconds later and
 * starts polling again, so the cycle repeats.
 */
using System.Collections;
using UnityEngine;

public class FireworkCnotroller : MonoBehaviour
{
    public GameObject shoot;
    public GameObject fire;
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine("checkPos");
    }


    void OnDestroy()
    {
        shoot = null;
        fire = null;
    }


    public void EnableShoot()
    {
        shoot.SetActive(true);
        Invoke("EnableFire", Random.Range(1f, 3f));
    }
    void EnableFire()
    {
        fire.SetActive(true);
        // Invoke finds methods by name, so these strings must match the method names.
        Invoke("disableFire", 3f);
    }
    void disableFire()
    {
        shoot.SetActive(false);
        fire.SetActive(false);
        StartCoroutine("checkPos");
    }


    IEnumerator checkPos()
    {
        bool isGo = true;
        while (isGo)
        {
            if (transform.position.x > -2.5f)
            {
                if (transform.position.x > -2f)
                {
                    EnableShoot();
                    yield break;
                }
            }

            yield return new WaitForSeconds(1);

        }
    }
}
