/*
 * An enemy that, while active, fires a bullet parented to itself with the given damage and speed,
 * then waits out a cooldown before firing again. The busy flag, set and cleared only by the
 * cooldown coroutine, gates each shot in Update.
 */
using UnityEngine;
using System.Collections;

public class ShootingEnemy : EnemyController
{
    public GameObject bullet;
    public float cooldown;

    public int bulletDamage;
    public float bulletSpeed;

    bool busy;
    protected override void Start()
    {
        base.Start();
        busy = false;
    }

    protected override void Update()
    {
        base.Update();
        if(active && !busy){
            GameObject b = Instantiate(bullet, transform.position, Quaternion.identity, transform);
            b.GetComponent<BulletEnemy>().value = bulletDamage;
            b.GetComponent<BulletEnemy>().speed = bulletSpeed;
            // StartCoroutine runs the coroutine up to its first yield at once, so busy is already
            // true before the next frame's Update.
            StartCoroutine(startCooldown());
        }
    }

    protected override void setActive(){
        //need to be override to do nothing
    }

    IEnumerator startCooldown(){
        busy = true;
        Debug.Log("Enemy busy...");
        yield return new WaitForSeconds(this.cooldown);
        busy = false;
        Debug.Log("Enemy ready!!!");
    }
}
