/*
 * Drives the player ship. Each frame it reads keyboard or cross-platform input to move the ship,
 * wraps it horizontally and clamps it vertically, and fires lasers limited by a cooldown and by
 * ammo. Touching a tagged power-up adds seconds to one of three timers, and a single coroutine
 * counts all three down once per second, switching triple shot, speed and shield off as each runs
 * out. Enemy lasers and outside Damage calls cost a life unless the shield is up. At zero lives
 * the ship stops the SpawnManager and destroys itself, and OnDestroy then writes the gathered
 * statistics as JSON into a folder named after the user read in Awake.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

public class Player : MonoBehaviour
{
    [SerializeField]
    private float regularSpeed = 3.5f;
    /// <summary>
    /// The speed actually used by CalculateMovement. It equals regularSpeed, or regularSpeed plus a
    /// speed-up bonus while the speed-up timer is at least 1.
    /// </summary>
    [SerializeField]
    private float effectiveSpeed;
    [SerializeField]
    private GameObject laserPrefab;
    [SerializeField]
    private GameObject tripleShotPrefab;
    [SerializeField]
    private GameObject playerShieldPrefab;
    /// <summary>
    /// Earliest Time.time at which the next shot may fire. FireLaser sets it to the current time
    /// plus _fireRate, so a shot at 5.0 s blocks firing until Time.time is strictly greater than
    /// 5.2 s.
    /// </summary>
    private float _canFire = 0f;
    private float _fireRate = 0.2f;
    [SerializeField]
    private int lives = 3;
    [SerializeField]
    private bool isTripleShotEnabled;
    [SerializeField]
    private bool isShieldEnabled;
    /// <summary>
    /// Seconds left for each power-up. DeductPowerUpTimeEverySecond subtracts 1 from each per tick
    /// while it is above 0, and the effect ends once the value drops below 1.
    /// </summary>
    private float _cumulativeTripleShotTimeout;
    private float _cumulativeSpeedUpPowerUpTimeout;
    private float _cumulativeShieldPowerUpTimeout;
    /// <summary>
    /// Ensures only one deduction coroutine runs. The activate methods set it when they start the
    /// coroutine, and the coroutine clears it, ending its own loop, once all three timers are below
    /// 1.
    /// </summary>
    private bool _powerUpDeductionRoutineIsRunning;
    private SpawnManager _spawnManager;
    private UIManager _uiManager;

    [SerializeField]
    private GameObject
        fireRightEngine; //reference to engine near right wind to enable when player takes damage

    [SerializeField]
    private GameObject _fireLeftEngine; //reference to engine near left wind to enable when player takes damage
    [SerializeField]
    private GameObject explosion;
    private AudioManager _audioManager;
    /// <summary>
    /// Static, so it is shared by every Player. Awake fills it from the PlayerPrefs key "user",
    /// which PreloadController.GetUserName writes. It stays null when that key was never stored,
    /// and PersistData uses it as the save subfolder name.
    /// </summary>
    public static string userName;
    [SerializeField]
    private int score;
    [SerializeField]
    private int ammo;


    //statistical tracking variables to persist for score analysis - 
    //this information will be persisted
    //in the following order
    //EnemiesDestroyed
    //Damage shielded
    //Damage Sustained
    //Lasers shot  
    private int _enemiesDestroyed;
    private int _damageShielded;
    private int _damageSustained;
    private int _lasersShot;
    /// <summary>
    /// Counted only through LaserWasted, which other scripts call. Nothing in this class increments
    /// it.
    /// </summary>
    private int lasersWasted;
    private int _speedupsPicked;
    private int _speedupsMissed;
    private int _tripeShotsPicked;
    private int _tripeShotsMissed;
    private int _shieldsPicked;
    private int _shieldsMissed;
    private bool outoflives = false;
    private bool outofammo = false;


    /// <summary>
    /// JsonUtility writes these [SerializeField] private fields under their field names. A renamed
    /// field would read back from older files as 0 or false, because unmatched JSON keys are
    /// ignored.
    /// </summary>
    [Serializable]
    public struct SaveData
    {
        [SerializeField] private int _enemiesDestroyed;
        [SerializeField] private int _damageShielded;
        [SerializeField] private int _damageSustained;
        [SerializeField] private int _lasersShot;
        [SerializeField] private int _lasersWasted;
        [SerializeField] private int _speedupsPicked;
        [SerializeField] private int _speedupsMissed;
        [SerializeField] private int _tripeShotsPicked;
        [SerializeField] private int _tripeShotsMissed;
        [SerializeField] private int _shieldsPicked;
        [SerializeField] private int _shieldsMissed;
        [SerializeField] private bool _outoflives;
        [SerializeField] private bool _outofammo;

        /// <summary>
        /// Parameters are positional and mostly int. PersistData must pass the counters in exactly
        /// this order, or two statistics are silently swapped in the saved file.
        /// </summary>
        public SaveData(int enemiesDestroyed, int damageShielded, int damageSustained, int lasersShot,
            int lasersWasted, int speedupsPicked, int speedupsMissed, int tripeShotsPicked, int tripeShotsMissed,
            int shieldsPicked, int shieldsMissed, bool outoflives, bool outofammo)
        {
            this._enemiesDestroyed = enemiesDestroyed;
            this._damageShielded = damageShielded;
            this._damageSustained = damageSustained;
            this._lasersShot = lasersShot;
            this._lasersWasted = lasersWasted;
            this._speedupsPicked = speedupsPicked;
            this._speedupsMissed = speedupsMissed;
            this._tripeShotsPicked = tripeShotsPicked;
            this._tripeShotsMissed = tripeShotsMissed;
            this._shieldsPicked = shieldsPicked;
            this._shieldsMissed = shieldsMissed;
            this._outoflives = outoflives;
            this._outofammo = outofammo;
        }
    }

    //Public properties from private member fields(private encapsulation)
    public int Lives
    {
        get { return lives; }
    }

    public int Ammo
    {
        get { return ammo; }
    }

    public int Score
    {
        get { return score; }
    }


    // Start is called before the first frame update
    void Start()
    {
        // Requires a child named "Shield". If transform.Find returns null, the chained SetActive
        // throws and the rest of Start never runs.
        transform.position = new Vector3(0, 0, 0);
        transform.Find("Shield").gameObject.SetActive(false);
        effectiveSpeed = regularSpeed;
        _powerUpDeductionRoutineIsRunning = false;
        score = 0;
        // Overrides whatever ammo value was set in the Inspector, so every run starts with 100
        // shots.
        ammo = 100;
        _uiManager = GameObject.Find("UIManager").GetComponent<UIManager>();
        _audioManager = GameObject.Find("AudioManager").GetComponent<AudioManager>();
        // The null check only fires when the tagged object exists but has no SpawnManager
        // component.
        _spawnManager = GameObject.FindWithTag("SpawnManager").GetComponent<SpawnManager>();

        if (_spawnManager == null)
        {
            Debug.LogError("spawn manager null");
        }
    }

    // Update is called once per frame
    void Update()
    {
        CalculateMovement();
        AnimateMovement();

        // The early return skips the out-of-ammo check for this frame. Firing the last shot at
        // ammo 1 sets outofammo on the next Update instead.
        if (Input.GetKeyDown(KeyCode.G) || CrossPlatformInputManager.GetButtonDown("Fire"))
        {
            // The only ammo guard is ammo > 0, so a triple shot fired with ammo 2 leaves ammo at
            // -1.
            if (Time.time > _canFire && ammo > 0)
            {
                FireLaser();
                return;
            }
        }

        if (ammo < 1)
        {
            outofammo = true;
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        switch (other.tag)
        {
            case "TripleShotPowerup":
                ActivateTripleShotPowerUp(other);
                _audioManager.PlayPowerUpAudio();
                break;
            case "SpeedUpPowerup":
                ActivateSpeedUpPowerUp(other);
                _audioManager.PlayPowerUpAudio();
                break;
            case "ShieldPowerUp":
                ActivateShieldPowerUp(other);
                _audioManager.PlayPowerUpAudio();
                break;
            case "EnemyLaser":
                // The enemy laser is destroyed before Damage runs, so it is removed whether or not
                // the shield absorbs the hit.
                Destroy(other.gameObject);
                Damage();
                break;
            default:
                Debug.Log("collided with " + other.name);
                break;
        }
    }


    /// <summary>
    /// If no countdown is running, the shield timer is set to the pickup's expiry time and the
    /// coroutine starts. Otherwise the time is added, so 4 s left plus a 5 s pickup gives 9 s. The
    /// collider must carry a ShieldPowerUp component.
    /// </summary>
    private void ActivateShieldPowerUp(Collider2D other)
    {
        ShieldPowerUp shieldPowerup = other.GetComponent<ShieldPowerUp>();
        if (!_powerUpDeductionRoutineIsRunning)
        {
            _cumulativeShieldPowerUpTimeout = shieldPowerup.GetPowerupExpiryTime();
            _powerUpDeductionRoutineIsRunning = true;
            StartCoroutine(DeductPowerUpTimeEverySecond());
            Debug.Log("start shield deduction coroutine");
        }
        else
        {
            _cumulativeShieldPowerUpTimeout += shieldPowerup.GetPowerupExpiryTime();
        }

        isShieldEnabled = true;
        _shieldsPicked++;
        // The shield child is only a visual. Damage checks isShieldEnabled, and the coroutine
        // hides the child again on expiry.
        transform.Find("Shield").gameObject.SetActive(true);
        Destroy(other.gameObject);
        Debug.Log("shield timeout" + _cumulativeShieldPowerUpTimeout);
    }

    private void ActivateSpeedUpPowerUp(Collider2D other)
    {
        SpeedupPowerup speedupPowerup = other.GetComponent<SpeedupPowerup>();
        if (!_powerUpDeductionRoutineIsRunning)
        {
            _cumulativeSpeedUpPowerUpTimeout = speedupPowerup.GetPowerupExpiryTime();
            _powerUpDeductionRoutineIsRunning = true;
            StartCoroutine(DeductPowerUpTimeEverySecond());
            Debug.Log("start speedup deduction coroutine");
        }
        else
        {
            _cumulativeSpeedUpPowerUpTimeout += speedupPowerup.GetPowerupExpiryTime();
        }

        // The bonus is assigned, not added: two stacked speed-ups give 3.5 + 3 = 6.5 with the
        // defaults, and only the duration accumulates.
        effectiveSpeed = regularSpeed + speedupPowerup.GetSpeedIncrease();
        _speedupsPicked++;
        Destroy(other.gameObject);
        Debug.Log("speedup timeout" + _cumulativeSpeedUpPowerUpTimeout);
    }

    private void ActivateTripleShotPowerUp(Collider2D other)
    {
        TripleShotPowerup tripleShotPowerup = other.GetComponent<TripleShotPowerup>();
        if (!_powerUpDeductionRoutineIsRunning)
        {
            _cumulativeTripleShotTimeout = tripleShotPowerup.GetPowerupExpiryTime();
            _powerUpDeductionRoutineIsRunning = true;
            StartCoroutine(DeductPowerUpTimeEverySecond());
            Debug.Log("start tripleshot deduction coroutine");
        }
        else
        {
            _cumulativeTripleShotTimeout += tripleShotPowerup.GetPowerupExpiryTime();
        }

        isTripleShotEnabled = true;
        _tripeShotsPicked++;
        Destroy(other.gameObject);
        Debug.Log("tripeshot timeout" + _cumulativeTripleShotTimeout);
    }

    /// <summary>
    /// Waits one second first, then decrements each positive timer. A 5 s triple shot turns off on
    /// the fifth tick, when its value reaches 0.
    /// </summary>
    private IEnumerator DeductPowerUpTimeEverySecond()
    {
        Debug.Log("co routine before while bool value is " + _powerUpDeductionRoutineIsRunning);
        while (_powerUpDeductionRoutineIsRunning)
        {
            yield return new WaitForSeconds(1f);
            if (_cumulativeTripleShotTimeout > 0)
            {
                _cumulativeTripleShotTimeout--;
                Debug.Log("deducted tripleshot timeout" + _cumulativeTripleShotTimeout);
                // Below 1 rather than equal to 0, so fractional leftovers such as 0.5 also end the
                // effect.
                if (_cumulativeTripleShotTimeout < 1)
                {
                    isTripleShotEnabled = false;
                    Debug.Log("tripeshot expired");
                }
            }


            if (_cumulativeSpeedUpPowerUpTimeout > 0)
            {
                _cumulativeSpeedUpPowerUpTimeout--;
                Debug.Log("deducted speedup timeout" + _cumulativeSpeedUpPowerUpTimeout);
                if (_cumulativeSpeedUpPowerUpTimeout < 1)
                {
                    effectiveSpeed = regularSpeed;
                    Debug.Log("speedup expired");
                }
            }


            if (_cumulativeShieldPowerUpTimeout > 0)
            {
                _cumulativeShieldPowerUpTimeout--;
                Debug.Log("deducted shield timeout" + _cumulativeShieldPowerUpTimeout);
                if (_cumulativeShieldPowerUpTimeout < 1)
                {
                    isShieldEnabled = false;
                    Debug.Log("shield attemt to expired");
                    transform.Find("Shield").gameObject.SetActive(false);
                    Debug.Log("shield expired");
                }
            }

            // The loop ends here once every timer is spent. The next pickup then assigns its timer
            // and starts a fresh coroutine.
            if (_cumulativeTripleShotTimeout < 1 && _cumulativeSpeedUpPowerUpTimeout < 1 &&
                _cumulativeShieldPowerUpTimeout < 1)
            {
                _powerUpDeductionRoutineIsRunning = false;
                Debug.Log("deduction stopped");
            }
        }
    }

    private void FireLaser()
    {
        // The cooldown is set before choosing which shot to fire, so both shot types share the
        // same 0.2 s rate.
        _canFire = Time.time + _fireRate;
        if (isTripleShotEnabled)
        {
            // The triple-shot prefab spawns at the ship's centre, while the single laser is offset
            // 1.2 units upward. The triple shot costs 3 ammo and counts 3 lasers shot.
            Instantiate(tripleShotPrefab, transform.position, Quaternion.identity);
            _audioManager.PlayLaserShotAudio();
            _audioManager.PlayLaserShotAudio();
            _audioManager.PlayLaserShotAudio();
            ammo = ammo - 3;
            _lasersShot = _lasersShot + 3;
        }
        else
        {
            Instantiate(laserPrefab, transform.position + new Vector3(0, 1.2f, 0), Quaternion.identity);
            _audioManager.PlayLaserShotAudio();
            ammo--;
            _lasersShot++;
        }

        _uiManager.UpdateAmmo(ammo);
    }

    private void CalculateMovement()
    {
        // Cross-platform axes are the default source. While an arrow key is held, the matching
        // Input axis replaces them for that axis.
        var xAxis = CrossPlatformInputManager.GetAxis("Horizontal");
        var yAxis = CrossPlatformInputManager.GetAxis("Vertical");

        if (Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.LeftArrow))
        {
            xAxis = Input.GetAxis("Horizontal");
        }

        if (Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.DownArrow))
        {
            yAxis = Input.GetAxis("Vertical");
        }

        Vector3 direction = new Vector3(xAxis, yAxis, 0);
        // Distance is scaled by frame time, so at the default speed of 3.5 the ship moves 3.5
        // units per second at full axis input.
        transform.Translate(direction * (effectiveSpeed * Time.deltaTime));

        RestrictPlayer();
    }

    /// <summary>
    /// Horizontal wrap: an x past 10 jumps to -10 and an x past -10 jumps to 10, so x = 10.05
    /// becomes -10. Vertical position is clamped to -4..0. The new Vector3 calls also reset z to 0.
    /// </summary>
    private void RestrictPlayer()
    {
        if (transform.position.x > 10f)
        {
            transform.position = new Vector3(-10f, transform.position.y);
        }
        else if (transform.position.x < -10f)
        {
            transform.position = new Vector3(10f, transform.position.y);
        }

        transform.position = new Vector3(transform.position.x, Mathf.Clamp(transform.position.y, -4f, 0f));
    }

    private void AnimateMovement()
    {
        // The Animator is fetched every frame. Triggers fire only on arrow press and release
        // edges, so movement from the cross-platform input alone does not animate the ship.
        Animator animator = transform.gameObject.GetComponent<Animator>();

        if (Input.GetKeyDown(KeyCode.LeftArrow)) animator.SetTrigger("StationaryToLeft");
        if (Input.GetKeyDown(KeyCode.RightArrow)) animator.SetTrigger("StationaryToRight");
        if (Input.GetKeyUp(KeyCode.RightArrow)) animator.SetTrigger("RightToStationary");
        if (Input.GetKeyUp(KeyCode.LeftArrow)) animator.SetTrigger("LeftToStationary");
    }

    /// <summary>
    /// With the shield up the hit only counts as shielded. Otherwise it costs a life, updates the
    /// UI and sets one engine on fire.
    /// </summary>
    public void Damage()
    {
        if (!isShieldEnabled)
        {
            int randomEngineFire = UnityEngine.Random.Range(0, 2);
            lives = lives - 1;
            _damageSustained = _damageSustained + 1;
            _audioManager.PlayExplosionAudio();
            _uiManager.UpdateLives(lives);
            // Roll 0 lights the right engine if it is off. Any other case lights the left engine
            // if it is off, and otherwise falls back to the right. For example, roll 0 with the
            // right engine already burning lights the left, and once both burn the call changes
            // nothing.
            if (randomEngineFire == 0 && !fireRightEngine.activeInHierarchy)
            {
                fireRightEngine.SetActive(true);
            }
            else if (!_fireLeftEngine.activeInHierarchy)
            {
                _fireLeftEngine.SetActive(true);
            }
            else
            {
                fireRightEngine.SetActive(true);
            }

            Debug.Log("lives: " + lives);
            if (lives < 1)
            {
                outoflives = true;
                // Destroying the ship triggers OnDestroy, which saves the statistics and ends the
                // game through the UIManager.
                _spawnManager.StopSpawning();
                Instantiate(explosion, transform.position, Quaternion.identity);
                Destroy(this.gameObject);
            }
        }
        else
        {
            _damageShielded = _damageShielded + 1;
            Debug.Log("damage shielded");
        }
    }

    /// <summary>
    /// The parameter shadows the score field, hence this.score. Every call also counts as one enemy
    /// destroyed.
    /// </summary>
    public void AddScore(int score)
    {
        this.score = this.score + score;
        _uiManager.UpdateScore(this.score);
        _enemiesDestroyed = _enemiesDestroyed + 1;
    }

    //persist user data to a location
    private void PersistData()
    {
        // Only warns when no user name is set. The save still runs and uses whatever path the
        // concatenation produces.
        if (userName == null)
        {
            Debug.LogWarning("user is null, persistence path will/may fail ");
        }

        // The final score goes to PlayerPrefs under "current_score", separately from the JSON
        // file, which holds no score.
        PlayerPrefs.SetInt("current_score", score);
        PlayerPrefs.Save();
        SaveData saveData = new SaveData(_enemiesDestroyed, _damageShielded, _damageSustained, _lasersShot,
            lasersWasted, _speedupsPicked,
            _speedupsMissed, _tripeShotsPicked, _tripeShotsMissed, _shieldsPicked, _shieldsMissed, outoflives,
            outofammo);

        // The file name comes from the local time in the culture-dependent "G" format with
        // slashes, colons and spaces removed. Other separators remain, and two saves in the same
        // second write to the same name.
        var datetime = System.DateTime.Now.ToString("G");
        datetime = datetime.Replace("/", "");
        datetime = datetime.Replace(":", "");
        datetime = datetime.Replace(" ", "");
        Debug.Log("attemting to persist");
        var datapath = Application.persistentDataPath + "/" + userName;
        if (!Directory.Exists(datapath))
        {
            Directory.CreateDirectory(datapath);
        }

        string path = datapath + "/" + datetime + "save.dat";
        Debug.Log("path created " + path);
        // WriteAllText replaces any existing file at that path.
        File.WriteAllText(path, JsonUtility.ToJson(saveData));
        Debug.Log("successfully persisted");
    }

    public static void OnPauseGame()
    {
    }

    //load the save data from a path
    public static SaveData LoadData(string path)
    {
        // Static, so stored runs can be read without a live Player. File.ReadAllText throws if the
        // path does not exist.
        return JsonUtility.FromJson<SaveData>(File.ReadAllText(path));
    }

    //this function counts a wasted laser
    public void LaserWasted()
    {
        // This counter and the three missed power-up counters below only feed the saved statistics
        // and never touch the UI.
        lasersWasted = lasersWasted + 1;
    }

    //functions that count the missed powerups
    public void SpeedupMissed()
    {
        _speedupsMissed = _speedupsMissed + 1;
    }

    public void TripeShotMissed()
    {
        _tripeShotsMissed = _tripeShotsMissed + 1;
    }

    public void ShieldMissed()
    {
        _shieldsMissed = _shieldsMissed + 1;
    }

    private void OnDestroy()
    {
        // Runs whenever the object is destroyed, including scene unloads, not only when the ship
        // dies.
        PersistData();
        _uiManager.EndGame();
    }

    private void Awake()
    {
        // Awake runs before Start and before any destruction, so userName is set by the time
        // PersistData needs it. The null default leaves it null when the key is missing.
        userName = PlayerPrefs.GetString("user", null);
    }
}
