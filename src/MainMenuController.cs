/*
 * Main menu with three options, moved with the arrow keys and chosen with Z: play loads level 1,
 * exit quits, and credits shows a panel that any key closes. Starting the menu resets the level
 * counter and unfreezes time.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenuController : MonoBehaviour
{
    private int option;
    private bool loading, inCredits;
    public AudioClip bip, ok;
    public GameObject selectPlay, selectExit, selectCredits, loadingText, creditDetails;
    // Start is called before the first frame update
    void Start()
    {
        // The exit and pause screens leave time frozen at 0 before loading this scene.
        Time.timeScale=1;
        LogicConnector.levelNumber = 0;
        option = 0;
        loading = false;

    }

    // Update is called once per frame
    void Update()
    {
        // loading is cleared here because DoAction set it when credits opened.
        if (inCredits) {
            if (Input.anyKeyDown) {
                LogicConnector.PlaySound(ok);
                inCredits = false;
                loading = false;
                creditDetails.transform.localScale = Vector3.zero;
            }
        } else if (!loading) {
            selectPlay.SetActive(option == 0);
            selectExit.SetActive(option == 1);
            selectCredits.SetActive(option == 2);
            if (Input.GetKeyDown(KeyCode.UpArrow)) {
                option--;
                LogicConnector.PlaySound(bip);
            }else if (Input.GetKeyDown(KeyCode.DownArrow)) {
                option++;
                LogicConnector.PlaySound(bip);
            }else if (Input.GetKeyDown(KeyCode.Z)) {
                LogicConnector.PlaySound(ok);
                DoAction();
            }
            // Wraps around, so -1 becomes 2 and 3 becomes 0.
            option = (option < 0)? option+3:option%3;
        }
    }

    private void DoAction(){
        // Blocks further menu input while a scene loads or credits are shown.
        loading = true;
        loadingText.transform.localScale = Vector3.one;
        switch (option)
        {
            case 0:
                //Play
                LogicConnector.levelNumber = 1;
                SceneManager.LoadSceneAsync("Game");
                break;
            case 1:
                //Exit
                Application.Quit();
                break;
            case 2:
                //Credits
                inCredits = true;
                creditDetails.transform.localScale = Vector3.one;
                loadingText.transform.localScale = Vector3.zero;
                break;
        }
    }
}
