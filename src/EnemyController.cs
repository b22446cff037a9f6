/*
 * Base enemy that sets up health and its floating status label, applies damage with knockback, and
 * moves only when no solid object lies ahead. It also maps its description to a numeric controller
 * for saving. Subclasses call Move from their Update.
 */
using TMPro;
using UnityEngine;

public class EnemyController : Item
{
    public bool inmortal;
    [SerializeField]
    private float health;
    [SerializeField]
    public float speed;
    protected Vector3 target;
    private float remainingHealth;
    private float radius;
    // Start is called before the first frame update
    protected override void Start() {
        // Replaces Item.Start without calling it, so sightDistance keeps the value set on the
        // component.
        radius = GetComponent<CapsuleCollider>().radius;
        // Immortal enemies get infinite health, which subtracting damage never brings to zero or
        // below.
        remainingHealth = inmortal ? Mathf.Infinity : health;
        status = gameObject.GetComponentInChildren<TextMeshPro>();
        if (inmortal) {
            status.SetText("");
        } else {
            status.SetText(string.Format("{0}\n{1}/{2}", description, remainingHealth, health));
        }
    }

    public void takeDamage(float damage, Vector3 direction, float force) {
        // Knockback is applied before damage, even on the blow that destroys the enemy.
        GetLaunched(direction, force);
        remainingHealth -=damage;
        status.SetText(string.Format("{0}\n{1}/{2}", description, remainingHealth, health));
        if (remainingHealth <= 0) {
            Destroy(gameObject);
        }
    }

    protected bool Move(Vector3 direction, float force) {
        // The ray is only as long as the capsule radius, so a wall just ahead blocks the step, and
        // the caller learns of this through false.
        if (Physics.Raycast(transform.position, direction, radius, LayerMask.GetMask("SolidObject"))){
            return false;
        } else {
            transform.Translate(direction*force);
            return true;
        }
    }

    protected bool GetLaunched (Vector3 direction, float force) {
        // The ray starts one direction length behind the enemy and reaches three radii, so it also
        // tests the space just behind it.
        if (Physics.Raycast(transform.position-direction, direction, radius*3, LayerMask.GetMask("SolidObject"))){
            return false;
        } else {
            transform.Translate(direction*force);
            return true;
        }
    }
    public EnemyObject serialize(){
        EnemyObject enemy = new EnemyObject();
        // These values match the baseEnemies indices that RoomCreation reads. An unlisted
        // description leaves controller as the new EnemyObject sets it.
        switch (description) {
            case "Fire":
                enemy.controller = 0;
                break;
            case "Bullet":
                enemy.controller = 1;
                break;
            case "Specter":
                enemy.controller = 2;
                break;
            case "DeadWalker":
                enemy.controller = 3;
                break;
            case "Mage":
                enemy.controller = 4;
                break;
        }
        enemy.x = (int) transform.position.x;
        enemy.z = (int) transform.position.z;
        return enemy;
    }
}
