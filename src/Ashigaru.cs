/*
 * Melee enemy: preparing means backing off for prepareAttackTimer's 0.8 s. ATTACK then lunges at
 * three times attackSpeed, switches the weapon damage zone on past 36 % of attackTimer, and ends
 * in WAITING. _UpdateStatus switches the zone off again once DZActiveTimer fires.
 */
using UnityEngine;

public class Ashigaru : AdvancedEnemy {

    public GameObject weaponDZ;
    private Timer DZActiveTimer = new Timer();

	// Use this for initialization
    protected override void _Awake()
    {
        weaponDZ.SetActiveRecursively(false);
        DZActiveTimer.SetInterval(0.55f);
	}

    protected override void _UpdateStatus()
    {
        if (weaponDZ.active && DZActiveTimer.Update()) {
            weaponDZ.SetActiveRecursively(false);
        }
        base._UpdateStatus();
    }


    protected override void DoAttack()
    {
        if (attackTimer.GetProgress() > 0.36f) {
            weaponDZ.SetActiveRecursively(true);
        }
        if (attackTimer.Update()) {
            DoAction(STATUS.WAITING);
        }
        speed = attackSpeed * 3f;
    }

    protected override void DoPrepareAttack()
    {
        if (prepareAttackTimer.Update()) {
            currentStatus = STATUS.ATTACK;
            soundBank.PlaySound("atk_long");
        }
        speed = -attackSpeed * 1.33f;
        currentMovementType = GenericMovement.SPEED;
    }
}
