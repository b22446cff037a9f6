/*
 * Locked door that takes a matching key from the player's item list, then removes its door object
 * and its own collider. It also converts to and from the DoorObject level record.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class DoorController : MonoBehaviour
{
    protected bool open;
    public int keyNumber;
    public GameObject door;
    // Start is called before the first frame update
    void Start()
    {
        open = false;
    }

    /// <summary>
    /// Removes only one copy of keyNumber, and usedItem stays 0 when the key is missing. Destroying
    /// this object's collider ends further trigger contact with it.
    /// </summary>
    public virtual bool openDoor(ref List<int> currentItems, out int usedItem){
        usedItem = 0;
        if (currentItems.Contains(keyNumber)){
            usedItem = keyNumber;
            currentItems.Remove(keyNumber);
            open = true;
            Destroy(door);
            Destroy(transform.GetComponent<Collider>());
        }
        return open;
    }

    public virtual string getInfo() {
        return "Press Z to open.\nYou need a " + RoomCreation.items[keyNumber] + " to open this door";
    }

    public DoorObject serialize() {
        DoorObject door = new DoorObject();
        door.key = keyNumber;
        // The int cast truncates toward zero, so an x of 3.7 is saved as 3.
        door.rotation = Mathf.RoundToInt(transform.eulerAngles.y);
        door.x = (int) transform.position.x;
        door.z= (int) transform.position.z;
        return door;
    }
    public void deserialize(DoorObject data){
        keyNumber = data.key;
    }
}
