/*
 * Runs the in-game HUD: score, ammo and lives readouts, warning banners, game-over and high-score
 * display, and keyboard shortcuts for restart, menu, quit and pause. Start finds the readouts
 * under canvas, hides the banners and reads the player's stored high score. Other code then calls
 * the Update methods and EndGame. EndGame sets the flag that enables the R and Q keys, starts the
 * game-over flicker, stops spawning and compares the stored current_score with that high score.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIManager : MonoBehaviour
{
    [SerializeField] private Transform canvas;
    [SerializeField] private Sprite[] livesSprites;
    private Text _scoreText;
    private Text _ammoText;
    private Image _livesDisplay;
    [SerializeField] private GameObject gameOver;
    [FormerlySerializedAs("_outOfAmmo")] [SerializeField] private GameObject outOfAmmo;
    [SerializeField] private GameObject outOfLives;
    [SerializeField] private GameObject restartInstructions;
    [SerializeField] private GameObject highScoreText;
    private bool _isGameOver;
    /// <summary>
    /// One cached wait object is shared by every coroutine here, so each half-second step reuses
    /// it.
    /// </summary>
    private WaitForSeconds _waitForHalfSecond = new WaitForSeconds(0.5f);
    [SerializeField] private GameObject pausePanel;
    private int highScore;
    
    // Start is called before the first frame update
    void Start()
    {
        // These child names must exist under canvas, otherwise Find returns null and GetComponent
        // throws.
        _scoreText = canvas.Find("ScoreText").GetComponent<Text>();
        _ammoText = canvas.Find("Ammo").GetComponent<Text>();
        _livesDisplay = canvas.Find("LivesDisplay").GetComponent<Image>();
        gameOver.SetActive(false);
        outOfAmmo.SetActive(false);
        outOfLives.SetActive(false);
        restartInstructions.SetActive(false);
        // The key is per user, and GetInt returns 0 for a missing key, so a new user's first
        // positive score counts as a high score.
        highScore = PlayerPrefs.GetInt("high_score_" + Player.userName);
    }

    // Update is called once per frame
    void Update()
    {
        // R and Q act only after EndGame sets _isGameOver, while Escape and P work at any time.
        if (Input.GetKeyDown(KeyCode.R) && _isGameOver)
        {
            RestartGame();
        }

        if (Input.GetKeyDown(KeyCode.Q) && _isGameOver)
        {
            GoToMainMenu();
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            QuitApplication();
        }

        if (Input.GetKeyDown(KeyCode.P))
        {
            PauseGame();
        }
    }

    public void UpdateScore(int score)
    {
        _scoreText.text = "Score: " + score;
    }

    public void UpdateAmmo(int ammo)
    {
        _ammoText.text = "Ammo: " + ammo;
        // Negative counts also display as 0 and raise the out-of-ammo banner.
        if (ammo < 1)
        {
            _ammoText.text = "Ammo: " + 0;
            OnOutOfAmmo();
        }
    }

    public void UpdateLives(int lives)
    {
        // Sprites are loaded by Resources path, for example lives 2 loads "Lives/Two". Values
        // outside 0 to 3 keep the current sprite and only log a message.
        switch (lives)
        {
            case 0:
            {
                _livesDisplay.sprite = Resources.Load<Sprite>("Lives/no_lives");
                OnOutOfLives();
                break;
            }
            case 1:
            {
                _livesDisplay.sprite = Resources.Load<Sprite>("Lives/One");
                break;
            }
            case 2:
            {
                _livesDisplay.sprite = Resources.Load<Sprite>("Lives/Two");
                break;
            }
            case 3:
            {
                _livesDisplay.sprite = Resources.Load<Sprite>("Lives/Three");
                break;
            }
            default:
            {
                print("lives update invalid");
                break;
            }
        }
    }

    public void OnOutOfLives()
    {
        // if the out of ammo text is already active, move it down so out of lives can take its place
        if (outOfAmmo.activeInHierarchy)
        {
            outOfAmmo.transform.Translate(Vector3.down * 30f);
        }
        outOfLives.SetActive(true);
    }

    public void OnOutOfAmmo()
    {
        outOfAmmo.SetActive(true);
        // activeInHierarchy is read right after activation, so with active parents the flicker
        // starts from true and its first toggle hides the banner.
        StartCoroutine(Flicker(outOfAmmo, outOfAmmo.activeInHierarchy));
    }

    public void EndGame()
    {
        _isGameOver = true;
        gameOver.SetActive(true);
        restartInstructions.SetActive(true);
        StartCoroutine(Flicker(gameOver, gameOver.activeInHierarchy));
        GameObject.Find("SpawnManager").GetComponent<SpawnManager>().StopSpawning();
        // This runs after the flicker starts, so StopAllCoroutines inside it can end that flicker.
        CheckHighScore();
    }

    private void CheckHighScore()
    {
        // For example, a current_score of 120 against a highScore of 100 stores 120 under this
        // user's key and saves it.
        if (PlayerPrefs.GetInt("current_score") > highScore)
        {
            PlayerPrefs.SetInt("high_score_" + Player.userName, PlayerPrefs.GetInt("current_score"));
            PlayerPrefs.Save();
            // Stopping the flickers first keeps them from re-enabling the banners hidden next.
            StopAllCoroutines();
            gameOver.SetActive(false);
            outOfAmmo.SetActive(false);
            outOfLives.SetActive(false);
            highScoreText.SetActive(true);
            StartCoroutine(HighScoreCelebration());
        }
    }

    /// <summary>
    /// The parameter shadows the component's own gameObject property, so the passed object is
    /// toggled every half second until stopped.
    /// </summary>
    IEnumerator Flicker(GameObject gameObject, bool activeState)
    {
        while (true)
        {
            yield return _waitForHalfSecond;
            activeState = !activeState;
            gameObject.SetActive(activeState);
        }
    }

    /// <summary>
    /// Each cycle tilts 40 degrees and back, so the net rotation per second is zero.
    /// </summary>
    IEnumerator Dance(GameObject gameObject)
    {
        while (true)
        {
            yield return _waitForHalfSecond;
            gameObject.transform.Rotate(0f, 0f, 40f);
            yield return _waitForHalfSecond;
            gameObject.transform.Rotate(0f, 0f, -40f);
        }
    }

    /// <summary>
    /// Rotation uses scaled deltaTime, so at 60 fps the 45 frames turn about 7.5 degrees each way,
    /// and nothing moves while paused.
    /// </summary>
    IEnumerator HighScoreCelebration()
    {
        while (true)
        {
            for (int angle = 0; angle < 45; angle++)
            {
                yield return null;
                highScoreText.transform.Rotate(new Vector3(0f, 0f, 10f) * Time.deltaTime);
            }
            
            // These four moves run within one frame with no yield, shifting 12 times deltaTime
            // units.
            for (int i = 0; i < 4; i++)
            {
                highScoreText.transform.Translate(Vector3.left * 3f * Time.deltaTime);
            }
            
            for (int angle = 0; angle < 45; angle++)
            {
                yield return null;
                highScoreText.transform.Rotate(new Vector3(0f, 0f, -10f) * Time.deltaTime);
            }
            for (int i = 0; i < 4; i++)
            {
                highScoreText.transform.Translate(Vector3.right * 3f * Time.deltaTime);
            }
            yield return null;
        }
    }

    private void RestartGame()
    {
        // timeScale persists across scene loads, so a paused game must be unpaused before
        // reloading build index 2.
        Time.timeScale = 1;
        SceneManager.LoadScene(2);
    }

    public void PauseGame()
    {
        Time.timeScale = 0;
        pausePanel.SetActive(true);
    }

    public void ResumeGame()
    {
        Time.timeScale = 1;
        pausePanel.SetActive(false);
    }

    public void GoToMainMenu()
    {
        Time.timeScale = 1;
        SceneManager.LoadScene(1);
    }

    public void QuitApplication()
    {
        Application.Quit();
    }

    private void RestartApplication()
    {
        SceneManager.LoadScene(0);
    }

    private void ClearAllGameData()
    {
        // This removes every PlayerPrefs key, including all users' high scores.
        PlayerPrefs.DeleteAll();
    }
}
