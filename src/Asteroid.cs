/*
 * Spins an asteroid in place and handles its trigger contacts. A laser or the player makes it
 * spawn an explosion, start spawning through the scene's SpawnManager and remove itself. Laser
 * hits also delete the laser, and player hits damage the player.
 */
using UnityEngine;

public class Asteroid : MonoBehaviour
{
    [SerializeField] private float rotateSpeed = 10f;
    [SerializeField] private GameObject explosionPrefab;

    private void Start()
    {
    }

    private void Update()
    {
        // Rotation is about Z and scales with deltaTime, so rotateSpeed is in degrees per second.
        transform.Rotate(Vector3.forward * rotateSpeed * Time.deltaTime);
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        switch (other.tag)
        {
            case "Laser":
                ExplodeAsteroid();
                Destroy(other.gameObject);

                TriggerSpawnManager();
                // this - asteroid
                Destroy(gameObject);
                break;
            case "Player":
                ExplodeAsteroid();
                other.GetComponent<Player>().Damage();

                TriggerSpawnManager();
                // this - asteroid
                Destroy(gameObject);
                break;
            default:
                Debug.Log("asteroid collision switch case default ");
                break;
        }
    }

    private void TriggerSpawnManager()
    {
        // The manager is looked up by object name on each call, so the scene needs an object named
        // SpawnManager.
        var spawnManagerGameObject = GameObject.Find("SpawnManager");
        var spawnManagerScript = spawnManagerGameObject.GetComponent<SpawnManager>();
        spawnManagerScript.StartSpawning();
    }

    private void ExplodeAsteroid()
    {
        Instantiate(explosionPrefab, transform.position, Quaternion.identity);
    }
}
