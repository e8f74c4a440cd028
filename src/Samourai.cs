/*
 * Melee enemy with a combo: each ATTACK plays the next clip from attacks by writing it into the
 * ATTACK StatusConfig, and comboStatus carries over between attacks. A weapon trail and damage
 * zone run during the swing, and _UpdateStatus switches the zone off once DZActiveTimer fires.
 * Jumps repeat while it lands on an enemy or the player, and otherwise end in FOLLOW_WALK.
 */
using UnityEngine;

public class Samourai : AdvancedEnemy {
    public GameObject weaponDZ;
    public WeaponTrail trail;
    private Timer DZActiveTimer = new Timer();
    public AnimationClip[] attacks;
    Enemy.StatusConfig attackStatus;
    int comboStatus = 0;

    protected override void _Awake() {
        weaponDZ.SetActiveRecursively(false);
        DZActiveTimer.SetInterval(0.55f);
        // Changing this entry's clip changes what GetStatusConfig returns for ATTACK.
        attackStatus = statuses[(int)STATUS.ATTACK];
    }

    protected override void _UpdateStatus() {
        if (weaponDZ.active && DZActiveTimer.Update()) {
            weaponDZ.SetActiveRecursively(false);
        }
        base._UpdateStatus();
    }

    protected override void DoAttack() {
        // The clip, the timer length (clip length minus 0.15 s) and the sound are set up only when
        // the combo step changes.
        if (attackStatus.animationClip != attacks[comboStatus]) {
            attackStatus.animationClip = attacks[comboStatus];
            attackTimer.SetInterval(attackStatus.animationClip.length - 0.15f);
            if (comboStatus == 0) {
                soundBank.PlaySound("atk_short");
            }
            else if (comboStatus == 1) {
                soundBank.PlaySound("atk_middle");
            }
            else {
                soundBank.PlaySound("atk_long");
            }
        }
        if (trail.stop) {
            trail.SetEnabled(true);
        }
        if (attackTimer.GetProgress() > 0.36f) {
            weaponDZ.SetActiveRecursively(true);
        }
        if (attackTimer.Update()) {
            comboStatus++;
            // After each swing, with three clips, steps 0, 1 and 2 run before comboStatus wraps to
            // 0, and a player farther than 7 also resets it. Turning away leads to EVADE but keeps
            // the step, so the next attack continues the chain.
            if (playerDistance > 7f || comboStatus >= attacks.Length) {
                comboStatus = 0;
                trail.SetEnabled(false);
                DoAction(STATUS.WAITING);
            }
            else if (!IsFacingPlayer()) {
                DoAction(STATUS.EVADE);
                trail.SetEnabled(false);
            }
            else{
                DoAction(STATUS.WAITING);
            }
        }
        speed = attackSpeed ;
        currentMovementType = GenericMovement.NONE;
    }

    protected override void DoJump()
    {
        commonTimer.Update();
        if (controller.isGrounded) {
            Debug.Log("Grounded again. On enemy : " + controller.isOnEnemy);
            if (controller.isOnEnemy || controller.isOnPlayer) {
                DoAction(STATUS.JUMP);
            }
            else {
                currentStatus = STATUS.FOLLOW_WALK;
            }
        }

        // The enemy stands still for the first 10 % of commonTimer, 0.15 s of the 1.5 s jump, then
        // moves at 1.6 × attackSpeed.
        if (commonTimer.GetProgress() < 0.1f) {
            this.speed = 0f;
        }else{
        this.speed = attackSpeed * 1.6f;
        }
        currentMovementType = GenericMovement.SPEED;
    }

    protected override void DoPrepareAttack() {
        currentStatus = STATUS.ATTACK;
    }

    protected override void EnemyIsDying() {
        trail.SetEnabled(false);
        base.EnemyIsDying();
    }
}
