/*
 * Player controller that reads the axes to move and turn the rigidbody, attacks with X through a
 * timed coroutine, and reacts to trigger contact with doors, pickups and enemies. The static
 * playerPosition lets enemies and items find the player. Coroutines clear the busy and stuned
 * flags, which keep attacks and damage from repeating every frame, and each change to health or
 * items rewrites Canvas/Status.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerController : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start; Item and the enemy scripts read it every frame.
    /// </summary>
    public static Transform playerPosition;
    public float strenght, health;
    /// <summary>
    /// Holds stored item ids, which RoomCreation.items maps to names and doors consume as keys.
    /// </summary>
    public List<int> items;
    public Vector3 rotationSpeed;
    public float walkingSpeed;
    public Animator animator;
    public AudioClip footSteps, bump, slash, collect, finish, damage, heal, death;
    private Rigidbody rigidbody;
    private bool stuned, busy, soundCooldown;
    // Start is called before the first frame update
    void Start()
    {
        stuned = false;
        busy = false;
        playerPosition = transform;
        rigidbody = GetComponent<Rigidbody>();
    }

    // Update is called once per frame
    void Update()
    {
        // The Vertical axis moves along the current facing, and Horizontal turns by rotationSpeed
        // scaled by frame time.
        Vector3 movement = rigidbody.rotation * Vector3.forward * Input.GetAxis("Vertical") * walkingSpeed;
        rigidbody.MovePosition(transform.position + movement * Time.deltaTime);
        rigidbody.MoveRotation(rigidbody.rotation * Quaternion.Euler(Input.GetAxis("Horizontal")*rotationSpeed*Time.deltaTime));
        if (movement != Vector3.zero && !soundCooldown) {
            LogicConnector.PlayPlayerSound(footSteps);
            StartCoroutine(SetSoundCooldown());
        }
        if (Input.GetKeyDown(KeyCode.X)){
            // busy lasts 0.8 seconds from PlayPlayerAnimation, so a second X press in that time is
            // ignored.
            if (!busy) {
                Debug.Log("Atack!!!");
                LogicConnector.PlayPlayerSound(slash);
                StartCoroutine(PlayPlayerAnimation());
            } else {
                Debug.Log("Wait, I'm busy");
            }
        }
    }

    void OnCollisionEnter(Collision collision) {
        if (collision.transform.tag == "Wall") {
            LogicConnector.PlayPlayerSound(bump);
        }
    }

    void OnTriggerEnter(Collider other) {
        if (other.tag == "Examinable") {
            // The examinable object must carry a DoorController; an exit supplies its own hint
            // text.
            GameObject.Find("Canvas/Hint").GetComponent<TextMeshProUGUI>().SetText(other.GetComponent<DoorController>().getInfo());
            StartCoroutine(PlayUIAnimation("Hint", false, false));
        }
    }

    void OnTriggerStay(Collider other) {
        if (other.tag == "Examinable") {
            // Door and key handling runs while inside the trigger, and openDoor removes a used key
            // from items through ref.
            if (Input.GetKeyDown(KeyCode.Z)) {
                if (!busy) {
                    Debug.Log("Examine");
                    if (other.GetComponent<DoorController>().openDoor(ref items, out int used)) {
                        Debug.LogFormat("Used {0}", used);
                        LogicConnector.PlayPlayerSound(finish);
                    } else {
                        Debug.Log("Nothing happened");
                        LogicConnector.PlayPlayerSound(bump);
                    }
                } else {
                    Debug.Log("Wait, I'm busy");    
                }
                GameObject.Find("Canvas/Status").GetComponent<TextMeshProUGUI>().SetText(string.Format("Health: {0}\nItems: {1}",health,listItems()));
            }
        }
        else if (other.tag == "Item") {
            ItemType type = other.GetComponent<Item>().getProperties(out int value, out string description);
            // For storable items the value is a key id added to items; for consumables it is added
            // to health.
            if (type == ItemType.storable){
                Debug.LogFormat("{0} with id {1} was stored", description, value);
                items.Add(value);
                Destroy(other.gameObject);
                LogicConnector.PlayPlayerSound(collect);
            } else if (type == ItemType.item){
                Debug.LogFormat("Consumed {0} with a value of {1}", description, value);
                health += value;
                Destroy(other.gameObject);
                LogicConnector.PlayPlayerSound(heal);
            }
            GameObject.Find("Canvas/Status").GetComponent<TextMeshProUGUI>().SetText(string.Format("Health: {0}\nItems: {1}",health,listItems()));
        } else if (other.tag == "Enemy") {
            other.GetComponent<Item>().getProperties(out int value, out string description);
            // OnTriggerStay fires every physics step, so stuned keeps one touch from draining
            // health again and again.
            if (!stuned) {
                Debug.LogFormat("Took {0} damage from {1}", value, description);
                // The item value is the damage: 10 health minus 3 leaves 7, followed by two
                // seconds of immunity.
                health -= value;
                if (health <= 0f){
                    LogicConnector.PlayPlayerSound(death);
                    health = 0;
                    // With stay true the overlays remain and stuned is never cleared, so no
                    // further damage follows.
                    StartCoroutine(PlayUIAnimation("Damage", true, true));
                    StartCoroutine(PlayUIAnimation("Game Over", true, true));
                    GameObject.FindObjectOfType<PauseController>().GameOver();
                }else {
                    LogicConnector.PlayPlayerSound(damage);
                    StartCoroutine(PlayUIAnimation("Damage", false, true));
                }
                GameObject.Find("Canvas/Status").GetComponent<TextMeshProUGUI>().SetText(string.Format("Health: {0}\nItems:{1}",health, listItems()));
            }
        }
    }
    string listItems(){
        string output = "";
        foreach (int item in items) {
            // Each stored id adds a line starting with "-"; an id missing from RoomCreation.items
            // throws.
            output+="\n-"+RoomCreation.items[item];
        }
        return output;
    }

    void CheckHit(){
        // A sphere of radius 0.7 starts half a unit behind the player and sweeps 2 units forward,
        // on the Enemy layer only.
        if (Physics.SphereCast(new Ray(transform.position - transform.forward*0.5f, transform.forward), 0.7f, out RaycastHit hit, 2.0f, LayerMask.GetMask("Enemy"))){
            if (!hit.transform.GetComponent<EnemyController>().inmortal) {
                Debug.DrawLine(hit.point, transform.position, Color.green, 5);
                Debug.Log("****HIT!****");
                // The knockback force is a tenth of the damage, so a strenght of 10 pushes the
                // enemy 1 unit along the player's facing.
                hit.transform.GetComponent<EnemyController>().takeDamage(strenght, transform.forward,strenght/10) ;
            }
        } else {
            Debug.Log("****MISS****");
        }
    }

    IEnumerator PlayUIAnimation(string animation, bool stay, bool invensibility){
        // stuned takes the invincibility flag at once. When stay is false, the overlay shows for
        // one second and stuned clears one second after that.
        stuned = invensibility;
        GameObject.Find("Canvas/"+animation).transform.localScale = Vector3.one;
        if (!stay) {
            yield return new WaitForSeconds(1);
            GameObject.Find("Canvas/"+animation).transform.localScale = Vector3.zero;
            yield return new WaitForSeconds(1);
            stuned = false; 
        }
    }

    IEnumerator PlayPlayerAnimation(){
        // CheckHit runs 0.4 seconds in, mid-swing, and busy clears 0.4 seconds after that.
        busy = true;
        Debug.Log("Busy...");
        animator.SetTrigger("Attack");
        yield return new WaitForSeconds(0.4f);
        CheckHit();
        yield return new WaitForSeconds(0.4f);
        busy = false;
        Debug.Log("Ready!!!");
    }

    IEnumerator SetSoundCooldown(){
        soundCooldown = true;
        yield return new WaitForSeconds(0.4f);
        soundCooldown = false;
    }
}
