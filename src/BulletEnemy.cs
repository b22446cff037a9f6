/*
 * Projectile enemy aimed at the player's position when it spawns; it is always active, immortal,
 * and destroys itself on its first blocked move.
 */
using UnityEngine;

public class BulletEnemy : PathEnemy
{
    private bool deintegrating;
    protected override void Start()
    {
        direction = PlayerController.playerPosition.position - transform.position;
        base.Start();
        inmortal = true;
        sightDistance = float.PositiveInfinity;
    }
    protected override void CollisionHandler() {
        Destroy(transform.gameObject);
    }
}
