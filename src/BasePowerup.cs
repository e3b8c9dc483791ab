/*
 * Drives a falling power-up that moves down each frame while two coroutines from Start run side by
 * side. One jumps it to a random spot at a fixed interval, and the other removes it once it falls
 * low or lives too long. Removal goes through Destroy, which reports a miss to the assigned player
 * for each power-up component on the object.
 */
using System.Collections;
using UnityEngine;

public class BasePowerup : MonoBehaviour
{
    [SerializeField] private float speed = 3f;
    [SerializeField] private float powerupExpiryTime = 5f;
    [SerializeField] private float powerupRepositionTime = 4f;
    [SerializeField] private GameObject player;

    private int _timePowerupObjectHasLived;

    private void Start()
    {
        StartCoroutine(WhenToDestroyPowerup());
        StartCoroutine(RepositionPowerup());
    }

    private void Update()
    {
        transform.Translate(Vector3.down * (speed * Time.deltaTime));
    }

    private IEnumerator WhenToDestroyPowerup()
    {
        while (true)
        {
            yield return new WaitForSeconds(1f);
            // Whole seconds are counted, so the age test first passes on the ninth tick, about
            // nine seconds in.
            _timePowerupObjectHasLived++;
            if ((transform.position.y < -7) || _timePowerupObjectHasLived > 8)
            {
                Debug.Log("powerup expired " + _timePowerupObjectHasLived + " sec" + transform.position);
                // Goes through Destroy(), which tells the player the power-up was missed.
                Destroy();
            }
        }
    }

    private IEnumerator RepositionPowerup()
    {
        while (true)
        {
            Debug.Log("waiting for powerupRepositionTime seconds");
            yield return new WaitForSeconds(powerupRepositionTime);
            // Integer Random.Range excludes its maximum, so x lands in -8..7 and y in -3..5, with
            // z zero.
            transform.position = new Vector3(Random.Range(-8, 8), Random.Range(-3, 6));
            Debug.Log("repositioned");
        }
    }

    public void Destroy()
    {
        // Misses are reported only when player is set. The final Destroy(gameObject) resolves to
        // Unity's static Object.Destroy, not to this method.
        if (player != null)
        {
            var speedupPowerup = GetComponent<SpeedupPowerup>();
            if (speedupPowerup != null)
            {
                player.GetComponent<Player>().SpeedupMissed();
            }

            var tripleShotPowerUp = GetComponent<TripleShotPowerup>();
            if (tripleShotPowerUp!= null)
            {
                player.GetComponent<Player>().TripeShotMissed();
            }
            var shieldPowerup = GetComponent<ShieldPowerUp>();
            if (shieldPowerup!= null)
            {
                player.GetComponent<Player>().ShieldMissed();
            }
        }
        // gameObject - powerUp
        Destroy(gameObject);
    }

    /// <summary>
    /// Returns the serialized expiry time for callers.
    /// </summary>
    public float GetPowerupExpiryTime()
    {
        return powerupExpiryTime;
    }
}
