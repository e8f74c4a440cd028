/*
 * Ranged enemy: it skips preparation and goes straight to ATTACK. It throws one shuriken once
 * attackTimer passes 20 % and evades when the timer ends. In FOLLOW_WALK it also forces a new
 * action each time followIdleTimer fires.
 */
using UnityEngine;

public class KokeshiShuriken : AdvancedEnemy {

    public GameObject shuriken;
    /// <summary>
    /// Limits each attack to one projectile and is reset when attackTimer ends.
    /// </summary>
    private bool shurikenLaunched = false;

    Timer followIdleTimer = new Timer();
    
    protected override void _Awake()
    {
        attackTimer.SetInterval(0.5f);
        followIdleTimer.SetInterval(1f);
    }

    protected override void _UpdateStatus()
    {
        base._UpdateStatus();
        if (currentStatus == STATUS.FOLLOW_WALK) {
            if (followIdleTimer.Update()) {
                DoAction();
            }
        }
    }

    protected override void DoAttack()
    {
        if (!shurikenLaunched && attackTimer.GetProgress() > 0.2f) {
            shurikenLaunched = true;
            GameObject shurikenGO = (GameObject)Instantiate(shuriken, _transform.position, Quaternion.identity);
            Projectile p = shurikenGO.GetComponent<Projectile>();
            // Thrown along the sign of movementDirection.x, so only left or right.
            p.Launch(gameObject, _transform.position, new Vector3(Mathf.Sign(movementDirection.x), 0, 0));
            soundBank.PlaySound("atk_short");
        }
        if (attackTimer.Update()) {
            shurikenLaunched = false;
            DoAction(STATUS.EVADE);
        }
    }

    protected override void DoPrepareAttack()
    {
        attackTimer.ReStart();
        currentStatus = STATUS.ATTACK;
    }
}
