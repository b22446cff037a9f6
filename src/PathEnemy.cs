/*
 * Enemy that moves along a fixed direction while active and by default reverses when blocked.
 */
using UnityEngine;

public class PathEnemy : EnemyController
{
    public Vector3 direction;
    protected override void Start()
    {
        base.Start();
        target = direction;
    }
    protected override void Update()
    {
        base.Update();
        if (active) {
            // An unnormalized direction scales speed, so (2,0,0) moves twice as fast.
            if (!Move(target, speed*Time.deltaTime)) {
                CollisionHandler();
            }
        }
    }

    protected virtual void CollisionHandler() {
        target *= -1;
    }
}
