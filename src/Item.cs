/*
 * Base for pickups and enemies. Each frame it compares the squared distance to the player with
 * sightDistance, plays its sound once on becoming active, turns its sprite and shows or hides the
 * label. It gives the player its type, value and description, and converts to and from ItemObject.
 */
using UnityEngine;
using TMPro;

public class Item : MonoBehaviour
{
    public Animator animator = new Animator();
    public ItemType type;
    public string description;
    public int value;
    public float sightDistance;
    public int soundId = -1;
    public GameObject sprite;
    protected bool active;

    protected TextMeshPro status;
    // Start is called before the first frame update
    protected virtual void Start()
    {
        status = gameObject.GetComponentInChildren<TextMeshPro>();
        status.SetText(description);
        // Overrides any set range, so objects that keep this Start are always active.
        sightDistance = Mathf.Infinity;
    }

    // Update is called once per frame
    protected virtual void Update()
    {
        // sightDistance is compared with a squared distance, so a value of 9 activates within 3
        // units.
        if ((transform.position-PlayerController.playerPosition.position).sqrMagnitude < sightDistance) {
            // The sound plays only on the change from inactive to active, not every frame.
            if (!active) {
                if (soundId >= 0) {
                    LogicConnector.PlayEnemySound(soundId);
                }
            }
            active = true;
            setActive();
        }
        else
        {
            active = false;
            setInactive();
        }
    }

    protected virtual void setActive()
    {
        // Turns at most 360 degrees per second toward the player's facing.
        sprite.transform.rotation = Quaternion.RotateTowards(sprite.transform.rotation,PlayerController.playerPosition.rotation, 360 * Time.deltaTime);
        status.transform.localScale = Vector3.one;
    }
    protected virtual void setInactive()
    {
        status.transform.localScale = Vector3.zero;
    }

    public ItemType getProperties(out int _value, out string _description) {
        _value = value;
        _description = description;
        return type;
    }

    public ItemType getProperties() {
        return type;
    }

    public virtual ItemObject serialize(){
        ItemObject item = new ItemObject();
        // The out arguments fill value and description directly; types other than storable and
        // item leave consumable untouched.
        switch (getProperties(out item.value, out item.description))
        {
            case ItemType.storable:
                item.consumable = false;
                break;
            case ItemType.item:
                item.consumable = true;
                break;
        }
        item.x = (int) transform.position.x;
        item.z= (int) transform.position.z;
        return item;
    }

    public void deserialize(ItemObject data, Sprite sprite){
        // consumable maps to ItemType.item, otherwise to storable; only storable items get the
        // given sprite.
        type = data.consumable?ItemType.item:ItemType.storable;
        value = data.value;
        description = data.description;
        if (!data.consumable) {
            GetComponentInChildren<SpriteRenderer>().sprite = sprite;
        }
    }
}
