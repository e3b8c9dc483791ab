/*
 * Moves an enemy down the screen and wraps it back to the top, while a coroutine fires laser pairs
 * at random intervals as long as a Player-tagged object exists. Contact with the player, a laser
 * or an explosion awards score through Player, plays the explosion animation and sound, and
 * destroys the enemy after a delay.
 */
using UnityEngine;

public class Enemy : MonoBehaviour
{
    [SerializeField] private float speed = 3f;
    [SerializeField] private GameObject laserPrefab;
    [SerializeField] private float fireRateMin;
    [SerializeField] private float fireRateMax;
    [SerializeField] private int enemyDestroyWithLaserScore = 10;
    [SerializeField] private int enemyDestroyWithCollisionScore = 5;
    private GameObject _playerGameObject;
    private Player _player;
    private AudioManager _audioManager;
    private readonly WaitForSeconds _waitForThreeSeconds = new WaitForSeconds(3);

    private void Start()
    {
        // Both lookups run once, at start. The scene needs an object named AudioManager, and a
        // missing player leaves _player null, so no score is ever awarded.
        _audioManager = GameObject.Find("AudioManager").GetComponent<AudioManager>();
        _playerGameObject = GameObject.FindWithTag("Player");
        if (_playerGameObject != null)
        {
            _player = _playerGameObject.GetComponent<Player>();
        }
        else
        {
            Debug.Log("player null");
        }

        StartCoroutine(RandomlyFireLasersRoutine());
    }

    private void Update()
    {
        transform.Translate(Vector3.down * (speed * Time.deltaTime));
        // Below y -6, the enemy reappears at y 6 with a random x in -8..8, so enemies recycle
        // instead of leaving the screen.
        if (transform.position.y < -6f)
        {
            var randomX = Random.Range(-8f, 8f);
            transform.position = new Vector3(randomX, 6f, 0);
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        switch (other.tag)
        {
            case "Player":
                if (_player != null)
                {
                    // should be before Damage() call because game over if health is zero
                    _player.AddScore(enemyDestroyWithCollisionScore);
                    _player.Damage();
                }

                ExplodeEnemy(gameObject);
                break;
            case "Laser":
                if (_player != null)
                {
                    _player.AddScore(enemyDestroyWithLaserScore);
                }

                Destroy(other.gameObject);
                ExplodeEnemy(gameObject);
                break;
            // Explosion contact scores the same as a laser hit.
            case "Explosion":
                if (_player != null)
                {
                    _player.AddScore(enemyDestroyWithLaserScore);
                }

                ExplodeEnemy(gameObject);
                break;
        }
    }

    private void ExplodeEnemy(GameObject enemy)
    {
        // Removing the collider stops further trigger hits, so an exploding enemy scores only
        // once. The object then lives another 2.8 seconds, drifting at speed 1.
        Debug.Log("setting trigger");

        // enemy - component: Animator
        enemy.GetComponent<Animator>().SetTrigger("Enemy_Explode_Trigger");
        // _audioManager - script: AudioManager
        _audioManager.PlayExplosionAudio();
        // enemy - component: BoxCollider2D
        Destroy(enemy.GetComponent<BoxCollider2D>());
        Destroy(enemy, 2.8f);
        speed = 1f;
    }

    private void FireLaser()
    {
        // Spawns the laser one unit below the enemy.
        Instantiate(laserPrefab, transform.position + Vector3.down, Quaternion.identity);
        Debug.Log("enemy fired");
        // _audioManager - script: AudioManager
        _audioManager.PlayLaserShotAudio();
    }

    private System.Collections.IEnumerator RandomlyFireLasersRoutine()
    {
        // Each pass waits a random fireRateMin..fireRateMax seconds, fires, waits one second and
        // fires again. The loop ends once the player object is destroyed.
        while (_playerGameObject != null)
        {
            yield return new WaitForSeconds(Random.Range(fireRateMin, fireRateMax));
            FireLaser();
            yield return new WaitForSeconds(1f);
            FireLaser();
        }
    }
}
