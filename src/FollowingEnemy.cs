/*
 * Enemy that walks straight at the player while in range, or away when way is negative, and tells
 * the animator whether it is active.
 */
using UnityEngine;

public class FollowingEnemy : EnemyController
{
    [SerializeField]
    protected int way;
    protected override void Update()
    {
        base.Update();
        if (active) {
            animator.SetBool("Active", true);
            // Normalized so that speed alone sets the pace; way of -1 makes it flee.
            target = way*(PlayerController.playerPosition.position - transform.position).normalized;
            Debug.DrawRay(transform.position, target*0.3f, Color.red);
            if (!Physics.Raycast(transform.position, target, out RaycastHit hit, 0.3f, LayerMask.GetMask("SolidObject"))) {
                Move(target, speed*Time.deltaTime);
            }
        } else {
            animator.SetBool("Active", false);
        }
    }
}
