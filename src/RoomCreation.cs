/*
 * Builds a level from "<levelNumber>.xml" and can write the current scene back to XML. Start
 * deserializes a Level, lays out walls with faces and torches, and sizes the floor and ceiling
 * from the wall extents. It fills the static key-name table from storable items, then spawns
 * items, enemies, doors and the exit. The color index picks the prefab set for walls, doors, exit
 * and ceiling, and doors and the player's item list look names up in the static items table.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// XML layout of one level file, used by both load and save.
/// </summary>
[System.Serializable]
public class Level
{
    public int color;
    public List<MapObject> walls;
    public List<DoorObject> doors;
    public List<ItemObject> items;
    public List<EnemyObject> enemies;
    public ExitObject exit;
}

public class RoomCreation : MonoBehaviour
{
    public int color;
    public List<GameObject> wall, door, exit, ceilling, baseEnemies;
    public List<AudioClip> EnemySounds;
    public GameObject floor, torch, baseItem;
    public List<Sprite> itemSprites;
    public static Dictionary<int, string> items;
    // Start is called before the first frame update
    void Start()
    {
        // Wall coordinates are grid units doubled to world space, while items, enemies, doors and
        // the exit are placed at their raw values.
        Level room = load();
        int width = 1;
        int depth = 1;
        color = room.color;
        foreach (MapObject item in room.walls){
            // Walls at rotation 0 run along z and walls at 90 run along x. width and depth end at
            // the farthest wall end, so x 4 with size 3 gives a width of 7.
            if (item.rotation == 0) {
                depth = (depth > item.size + item.z)? depth : item.size + item.z;
            } else if (item.rotation == 90) {
                width = (width > item.size + item.x)? width : item.size + item.x;
            }
            GameObject wallObject = GameObject.Instantiate(wall[color],new Vector3(item.x*2, 0, item.z*2), Quaternion.Euler(Vector3.up * item.rotation), transform);
            // Child 0 stretches by size along local z. Children 1 and 2 are the front and back
            // faces, removed when their flag is off.
            wallObject.transform.GetChild(0).localScale = Vector3.Scale(Vector3.one, new Vector3(1, 1, item.size));
            if (item.frontFace) {
                wallObject.transform.GetChild(1).GetComponent<SpriteRenderer>().size = new Vector2(item.size,1)*2;
            }else {
                Destroy(wallObject.transform.GetChild(1).gameObject);
            }
            if (item.backFace) {
                wallObject.transform.GetChild(2).GetComponent<SpriteRenderer>().size = new Vector2(item.size,1)*2;
            }else {
                Destroy(wallObject.transform.GetChild(2).gameObject);
            }
            // Integer division gives one torch per two wall units at odd offsets: size 5 gives
            // torches at 1 and 3, which is world 2 and 6 at height 1.
            for (int i = 0; i < item.size/2; i++){
                Vector3 positionTorch = Vector3.zero;
                if (item.rotation == 0){
                    positionTorch = new Vector3(item.x,0.5f,item.z+(i*2+1));
                } else if (item.rotation == 90) {
                    positionTorch = new Vector3(item.x+(i*2+1),0.5f,item.z);
                }
                if (item.frontFace) {
                    GameObject.Instantiate(torch,positionTorch*2, Quaternion.Euler(Vector3.up * item.rotation), wallObject.transform);
                }
                if (item.backFace) {
                    // Back-face torches are turned 180 degrees to face the other side.
                    GameObject.Instantiate(torch,positionTorch*2, Quaternion.Euler(Vector3.up * (180+item.rotation)), wallObject.transform);
                }
            }
        }
        GameObject floorObject = GameObject.Instantiate(floor, Vector3.zero, Quaternion.identity, transform);
        floorObject.GetComponentInChildren<SpriteRenderer>().size = new Vector2(width, depth);
        floorObject.transform.GetChild(0).localScale = Vector3.Scale(Vector3.one, new Vector3(width, 1, depth));
        GameObject ceilingObject = GameObject.Instantiate(ceilling[color], Vector3.up*2, Quaternion.identity, transform);
        ceilingObject.GetComponentInChildren<SpriteRenderer>().size = new Vector2(depth, width);
        // Rebuilt on each load. Only storable items register names, and a repeated value makes Add
        // throw.
        items = new Dictionary<int, string>();
        foreach (ItemObject item in room.items){
            if (!item.consumable) {
                items.Add(item.value, item.description);
            }
            Item newItem = GameObject.Instantiate(baseItem,new Vector3(item.x, 0 , item.z), Quaternion.identity).GetComponent<Item>();
            // Random.Range with ints excludes its upper bound, so Count lets any sprite be chosen.
            newItem.deserialize(item, itemSprites[Random.Range(0,itemSprites.Count)]);
        }
        foreach (EnemyObject enemy in room.enemies){
            float height = 0.0f;
            // controller indexes baseEnemies, and types 4 and 5 are raised slightly. Types 0, 2
            // and 7 must carry a PathEnemy, whose direction is set here before its Start copies it
            // into target.
            if (enemy.controller == 4 || enemy.controller == 5) { height = 0.05f; }
            GameObject newEnemy = GameObject.Instantiate(baseEnemies[enemy.controller],new Vector3(enemy.x, height , enemy.z), Quaternion.identity);
            if (enemy.controller == 2 || enemy.controller == 0 || enemy.controller == 7) {
                newEnemy.GetComponent<PathEnemy>().direction = new Vector3(enemy.dirx, 0 , enemy.dirz);
            }
        }
        foreach (DoorObject item in room.doors){
            DoorController newDoor = GameObject.Instantiate(door[color],new Vector3(item.x, 0 , item.z), Quaternion.Euler(Vector3.up * item.rotation)).GetComponent<DoorController>();
            newDoor.deserialize(item);
        }
        GameObject.Instantiate(exit[color],new Vector3(room.exit.x, 0 , room.exit.z), Quaternion.Euler(Vector3.up * room.exit.rotation));
        // Undoes the freeze that ExitController sets before loading the next level.
        Time.timeScale=1;
    }

    public void save(){
        Level level = new Level();
        level.color = color;
        List<DoorObject> doors = new List<DoorObject>();
        foreach (DoorController item in GameObject.FindObjectsOfType<DoorController>()){
            // Doors whose keyNumber is 0 are left out.
            if (item.keyNumber != 0) {doors.Add(item.serialize());}
        }
        level.doors = doors;
        List<EnemyObject> enemies = new List<EnemyObject>();
        foreach (EnemyController item in GameObject.FindObjectsOfType<EnemyController>()){
            enemies.Add(item.serialize());
        }
        level.enemies = enemies;
        List<ItemObject> items = new List<ItemObject>();
        foreach (Item item in GameObject.FindObjectsOfType<Item>()){
            // FindObjectsOfType<Item> also returns enemies, because EnemyController derives from
            // Item, so entries are filtered by type.
            if (item.getProperties() == ItemType.item || item.getProperties() == ItemType.storable){
                items.Add(item.serialize());
            }
        }
        level.items = items;
        level.exit = GameObject.FindObjectOfType<ExitController>().serialize();
        XmlSerializer serializer = new XmlSerializer(typeof(Level));
        // FileMode.Create overwrites any earlier save.
        using (StreamWriter xmlfile = new StreamWriter(File.Open("newxmlsave.xml", FileMode.Create)))
        {
            serializer.Serialize(xmlfile, level);
        }
    }

    public Level load(){
        XmlSerializer serializer = new XmlSerializer(typeof(Level));
        // DTD processing is prohibited and no external resolver is used while parsing.
        XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
        // Level 2 reads "2.xml" from the working directory, and File.Open throws if that file is
        // missing.
        using (StreamReader xmlfile = new StreamReader(File.Open(string.Format("{0}.xml",LogicConnector.levelNumber), FileMode.Open)))
        using (XmlReader reader = XmlReader.Create(xmlfile, settings)) {
            return serializer.Deserialize(reader) as Level;
        }
    }
}
