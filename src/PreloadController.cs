using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


/// <summary>
/// Name entry scene. It is used only on WebGL; other platforms go straight to scene index 1.
/// </summary>
public class PreloadController: MonoBehaviour
{
    [SerializeField] private Text userInputField;
    [SerializeField] private Button enterButton;
    [SerializeField] private GameObject inputWarning;
    [SerializeField] private GameObject inputTip;

    private void Start()
    {
        
        if (Application.platform!= RuntimePlatform.WebGLPlayer)
        {
            LoadMainMenu();
        }
        
       
    }

    private void Update()
    {
        //enable the input button if input is valid and remove the warning
        if (userInputField.text.Length >= 5)
        {
            enterButton.interactable = true;
            inputWarning.SetActive(false);
        }
        else
        {
            enterButton.interactable = false;
        }

        //show the tip while the input is too short
        if (userInputField.text.Length < 5 && userInputField.text.Length>0)
        {
            inputTip.SetActive(true);
        }
        else
        {
            inputTip.SetActive(false);
        }
    }

    //save the name inputted by the player
    public void GetUserName()
    {
        if (userInputField.text.Length > 0)
        {
            inputWarning.SetActive(false);
            // Player reads this key in Awake.
            PlayerPrefs.SetString("user", userInputField.text);
            LoadMainMenu();

        }
        else
        {
            inputWarning.SetActive(true);
        }
    }

    //call the loading of the main menu
    private void LoadMainMenu()
    {
        SceneManager.LoadScene(1);
    }
}
