/*
 * Level exit: the first interaction freezes time and advances the level counter. It then loads the
 * game scene for levels up to 3 and the main menu after that. It also saves its own record type.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ExitController : DoorController
{
    public override bool openDoor(ref List<int> currentItems, out int usedItem)
    {
        usedItem = 0;
        // Only the first call acts, and later calls return false. For example, level 3 becomes 4,
        // which is above 3, so the Main Menu loads.
        if (!open) {
            open = true;
            Debug.LogFormat("From level {0}", LogicConnector.levelNumber);
            // Time stays frozen while loading; RoomCreation.Start and MainMenuController.Start set
            // it back to 1.
            Time.timeScale=0;
            LogicConnector.levelNumber++;
            if (LogicConnector.levelNumber <= 3){
                Debug.LogFormat("Go to level {0}", LogicConnector.levelNumber);
                SceneManager.LoadSceneAsync("Game");
            } else {
                Debug.LogFormat("Go to Main Menu {0}", LogicConnector.levelNumber);
                SceneManager.LoadSceneAsync("Main Menu");
            }
            return true;
        }
        return false;
    }
    public override string getInfo() {
        return "Press Z to exit level";
    }
    new public ExitObject serialize() {
        ExitObject exit = new ExitObject();
        exit.rotation = Mathf.RoundToInt(transform.eulerAngles.y);
        exit.x = (int) transform.position.x;
        exit.z= (int) transform.position.z;
        return exit;
    }
}
