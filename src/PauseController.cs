/*
 * Pause menu that P toggles; opening it freezes time and shows the panel. The arrows switch
 * between resume and main menu, and Z acts. After GameOver the first option reloads the game scene
 * instead of resuming.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PauseController : MonoBehaviour
{
    private bool active, option, loading, gameOverOptions;
    public AudioClip bip, ok;
    public TextMeshProUGUI resumeMessage;
    public GameObject selectPlay, selectExit;

    void Start()
    {
        active = false;
        loading = false;
        option = true;
        // The panel is hidden by scaling it to zero rather than deactivating it, so Update keeps
        // reading keys.
        transform.localScale = Vector3.zero;
    }

    // Update is called once per frame
    void Update()
    {
        // Input is still read while timeScale is 0 because Update runs every rendered frame.
        if (active) {
            if (!loading) {
                selectPlay.SetActive(option);
                selectExit.SetActive(!option);
                // With two options a bool is enough: true is resume or retry, false is main menu.
                if (Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.DownArrow)) {
                    option = !option;
                    LogicConnector.PlaySound(bip);
                }
                if (Input.GetKeyDown(KeyCode.Z)) {
                    DoAction();
                    LogicConnector.PlaySound(ok);
                }
            }
            // P closes the menu even after loading has started.
            if (Input.GetKeyDown(KeyCode.P)) {
                active = false;
                Time.timeScale=1;
                transform.localScale = Vector3.zero;
            }
        } else if (Input.GetKeyDown(KeyCode.P)){
            loading = false;
            active = true;
            Time.timeScale = 0;
            transform.localScale = Vector3.one;
        }
    }
    void DoAction(){
        loading = true;
        if (option) {
            if (gameOverOptions) {
                SceneManager.LoadSceneAsync("Game");
            }
            else {
                active = false;
                Time.timeScale = 1;
                transform.localScale = Vector3.zero;
            }
        } else {
            SceneManager.LoadSceneAsync("Main Menu");
        }
    }

    public void GameOver(){
        resumeMessage.SetText("Retry");
        gameOverOptions = true;
        loading = false;
        active = true;
        Time.timeScale = 0;
        transform.localScale = Vector3.one;
    }
}
