/*
 * Spawns enemies and the three power-up types while _continueSpawning is set. StartSpawning sets
 * the flag and launches four independent coroutines, and it must be called from elsewhere because
 * Start is empty. StopSpawning clears the flag and stops every coroutine on this component at
 * once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpawnManager : MonoBehaviour
{
    [SerializeField]
    private GameObject enemyPrefab;
    [SerializeField]
    private GameObject enemyContainer;
    [SerializeField]
    private float spawnInterval = 3f;

    private bool _continueSpawning;

    [SerializeField]
    private GameObject tripleShotPowerUp;
    [SerializeField]
    private GameObject powerupsContainer;
    [SerializeField]
    private GameObject speedUpPowerUp;
    [SerializeField]
    private GameObject shieldPowerUp;

    void Start()
    {
    }

    void Update()
    {
    }

    /// <summary>
    /// Spawns before waiting, so the first enemy appears immediately, at a random x between -8 and
    /// 8 and y 7, and then one appears every interval seconds.
    /// </summary>
    private IEnumerator SpawnEnemies(float interval)
    {
        while (_continueSpawning)
        {
            Vector3 spawnPosition = new Vector3(Random.Range(-8f, 8f), 7f, 0f);
            Instantiate(enemyPrefab, spawnPosition, Quaternion.identity, enemyContainer.transform);

            yield return new WaitForSeconds(interval);
        }
    }

    private IEnumerator SpawnTripleShotPowerUpRoutine()
    {
        while (_continueSpawning)
        {
            // The integer overload excludes its upper bound, so the wait is 6 to 14 whole seconds.
            // Positions are whole units with x from -8 to 7 and y from -3 to 5.
            yield return new WaitForSeconds(Random.Range(6, 15));

            Vector3 randomPosition = new Vector3(Random.Range(-8, 8), Random.Range(-3, 6));
            Instantiate(tripleShotPowerUp, randomPosition, Quaternion.identity, powerupsContainer.transform);
        }
    }


    private IEnumerator SpawnSpeedUpPowerUpRoutine()
    {
        while (_continueSpawning)
        {
            yield return new WaitForSeconds(Random.Range(6, 15));

            Vector3 randomPosition = new Vector3(Random.Range(-8, 8), Random.Range(-3, 6));
            Instantiate(speedUpPowerUp, randomPosition, Quaternion.identity, powerupsContainer.transform);
        }
    }

    private IEnumerator SpawnShieldUpPowerUpRoutine()
    {
        while (_continueSpawning)
        {
            yield return new WaitForSeconds(Random.Range(6, 15));

            Vector3 randomPosition = new Vector3(Random.Range(-8, 8), Random.Range(-3, 6));
            Instantiate(shieldPowerUp, randomPosition, Quaternion.identity, powerupsContainer.transform);
        }
    }


    private IEnumerator DestroySelfAfterTwoSeconds()
    {
        yield return new WaitForSeconds(2f);
        Destroy(this.gameObject);
    }

    public void StopSpawning()
    {
        _continueSpawning = false;
        // StopAllCoroutines halts loops that are mid-wait. Clearing the flag alone would let each
        // loop spawn once more before exiting.
        StopAllCoroutines();
    }

    public void StartSpawning()
    {
        _continueSpawning = true;
        StartCoroutine(SpawnEnemies(spawnInterval));
        StartCoroutine(SpawnTripleShotPowerUpRoutine());
        StartCoroutine(SpawnSpeedUpPowerUpRoutine());
        StartCoroutine(SpawnShieldUpPowerUpRoutine());
    }
}
