/*
 * Drives the mechanical boss as a timer-based state machine that moves it between a left and a
 * right anchor and switches its two flames. Go starts APPEARING, in which the boss eases to the
 * left anchor. BEFORE_START then gives back the controls and shows the life bar, and IDLE waits on
 * timer before DoAction picks PINGPONG, FRONT or BACK. Each move calls Move, and the shared
 * movement block in Update eases the boss across and sets isLeft or isRight on arrival, which
 * sends the move state back to IDLE. When health reaches zero, Die drops the body under physics
 * and, after a white fade, tells the manager.
 */
using UnityEngine;
using System.Collections;

public class EpicMechanicalBoss : Element
{
	public enum STATUS
	{
		NONE,
		APPEARING,
		BEFORE_START,
		IDLE,
		PINGPONG,
		FRONT,
		BACK,
		EXPLODING,
		DEAD
	}
	
	public SoundBankPlayer soundBank;
	
	public ProgressBar lifeBar;
	
	public EpicEndBattle manager;
	
	public PlatformDamageProxy bossProxy;
	public Transform bossTransform;
	public Transform leftPosition;
	public Animation leftAnimation;
	public Transform rightPosition;
	public Animation rightAnimation;
	/// <summary>
	/// Endpoints of the current eased movement. Go and Move set them, and APPEARING uses
	/// originPosition as its start.
	/// </summary>
	private Vector3 originPosition, targetPosition;
	
	public AnimationCurve goingDownCurve;
	private bool useGoingDownCurve;
	
	/// <summary>
	/// goingLeft and goingRight mark a crossing in progress; isLeft and isRight mark that the boss
	/// rests at that anchor, and Move clears them.
	/// </summary>
	private bool goingLeft, goingRight;
	private bool isLeft, isRight;
	
	
	public int maxHealth = 50;
	int health = 50;
	
	public GameObject deathParticles;
	
	/// <summary>
	/// Record whether the player left the ground during the fight and whether they then landed
	/// anywhere other than robot_final_base4; Die uses both for an achievement.
	/// </summary>
	bool playerHasAlreadyJumped, playerHasTouchedFloor;
	
	private STATUS currentStatus = STATUS.NONE;
	
	public STATUS[] possibleMoves = {STATUS.PINGPONG, STATUS.FRONT, STATUS.BACK};
	private RandomPile movesRandom = new RandomPile();
	
	public Transform leftFlame, rightFlame;
	
	Timer timer = new Timer();
	Timer alternateTimer = new Timer();
	
	private bool leftFlameOn = true;
	private bool rightFlameOn = true;
	
	private bool pingpongFirstMove;
	
	bool playerHasHitWithAnythingElseThanGrappin;
	
	// Use this for initialization
	void Start ()
	{
		lifeBar.SetProgress(0);
		lifeBar.gameObject.SetActiveRecursively(false);
		bossTransform.gameObject.SetActiveRecursively(false);
		deathParticles.SetActiveRecursively(false);
	}
	
	public void Go()
	{
		PlayerManager.GetInstance().DisableControls();
		health = maxHealth;
		bossTransform.gameObject.SetActiveRecursively(true);
		currentStatus = STATUS.APPEARING;
		// timer first measures the 4-second approach; later states reuse it for pauses and
		// crossings.
		timer.SetInterval(4);
		originPosition = bossTransform.position;
	}
	
	private void Move()
	{
		// A crossing lasts 6 seconds. If the boss rests at neither anchor, no crossing starts.
		timer.SetInterval(6);
		if (isLeft)
		{
			goingRight = true;
			goingLeft = false;
			originPosition = leftPosition.position;
			targetPosition = rightPosition.position;
		}
		else if (isRight)
		{
			goingRight = false;
			goingLeft = true;
			originPosition = rightPosition.position;
			targetPosition = leftPosition.position;
		}


		isLeft = false;
		isRight = false;
	}
	
	private IEnumerator SetLeftFlameStatus(bool en)
	{
		
		// Turning a flame off hides it at once. Turning it on shows it only 0.2 s later, after the
		// begin animation. The begin or end animation plays only when the flame's state actually
		// changes.
		if (!en)
			leftFlame.gameObject.SetActiveRecursively(en);
		
		if (en)
		{
			if (!leftFlameOn)
			{
				leftAnimation.CrossFade("begin", 0.1f);
				leftAnimation.CrossFadeQueued("Take 001");
			}
		}
		else
		{
			if (leftFlameOn)
			{
				leftAnimation.CrossFade("end", 0.1f);
			}
		}
		
		leftFlameOn = en;
			
		if (en)
		{
			yield return new WaitForSeconds(0.2f);
			leftFlame.gameObject.SetActiveRecursively(en);
		}
		
		yield return 0;
	}
	
	private IEnumerator SetRightFlameStatus(bool en)
	{
		
		if (!en)
			rightFlame.gameObject.SetActiveRecursively(en);
		
		if (en)
		{
			if (!rightFlameOn)
			{
				rightAnimation.CrossFade("begin", 0.1f);
				rightAnimation.CrossFadeQueued("Take 001");
			}
		}
		else
		{
			if (rightFlameOn)
			{
				rightAnimation.CrossFade("end", 0.1f);
			}
		}
		
		rightFlameOn = en;
		
		if (en)
		{
			yield return new WaitForSeconds(0.2f);
			rightFlame.gameObject.SetActiveRecursively(en);
		}
		
		yield return 0;
	}
	
	private void DoAction()
	{
		// The chosen entry becomes the current state directly, so every entry in possibleMoves
		// needs a case below.
		currentStatus = possibleMoves[movesRandom.GetNextIndex(possibleMoves.Length)];
		
		useGoingDownCurve = false;
		
		switch (currentStatus)
		{
		case STATUS.PINGPONG:
			pingpongFirstMove = true;
			StartCoroutine(SetLeftFlameStatus(true));
			StartCoroutine(SetRightFlameStatus(true));
			Move();
			break;
		case STATUS.FRONT:
			// FRONT lights only the flame on the side away from the anchor: at the left anchor
			// isLeft is true, so the right flame turns on and the left one turns off. The crossing
			// also dips along goingDownCurve.
			StartCoroutine(SetLeftFlameStatus(isRight));
			StartCoroutine(SetRightFlameStatus(isLeft));
			useGoingDownCurve = true;
			Move();
			break;
		case STATUS.BACK:
			// BACK starts with the anchor-side flame lit, and the BACK case in Update flips both
			// flames every 0.8 s.
			StartCoroutine(SetLeftFlameStatus(isLeft));
			StartCoroutine(SetRightFlameStatus(isRight));
			alternateTimer.SetInterval(0.8f);
			Move();
			break;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		switch (currentStatus)
		{
		case STATUS.NONE:
			break;
			
		case STATUS.APPEARING:
			if (timer.Update())
			{
				// On arrival the boss snaps to the anchor, the manager's left door closes, and a
				// 2-second pause comes before the fight.
				bossTransform.position = leftPosition.position;
				currentStatus = STATUS.BEFORE_START;
				
				manager.leftDoor.Close();
				
				soundBank.PlaySound("fightzone");

				isLeft = true;
				timer.SetInterval(2);
			}
			else
				bossTransform.position = Vector3.Lerp(originPosition, leftPosition.position, Mathfx.Hermite(0, 1, timer.GetProgress()));
			break;
			
		case STATUS.BEFORE_START:
				if (timer.Update())
				{
					currentStatus = STATUS.IDLE;
					PlayerManager.GetInstance().EnableControls();

					lifeBar.gameObject.SetActiveRecursively(true);
					lifeBar.Place();
					lifeBar.SetProgress(1);
				}
				break;
			
		case STATUS.IDLE:
			if (timer.Update())
			{
				DoAction();
			}
			break;
			
		case STATUS.PINGPONG:
			// PINGPONG crosses twice: the first arrival starts the return trip, and the second
			// goes to IDLE with a 1-second pause.
			if (isLeft || isRight)
			{
				if (pingpongFirstMove)
				{
					pingpongFirstMove = false;
					Move();
				}
				else
				{
					timer.SetInterval(1);
					currentStatus = STATUS.IDLE;
				}
			}
			
			break;
			
		case STATUS.FRONT:
			if (isLeft || isRight)
			{
				timer.SetInterval(1);
				currentStatus = STATUS.IDLE;
			}
			break;
		
		case STATUS.BACK:
			if (alternateTimer.Update())
			{
				StartCoroutine(SetLeftFlameStatus(!leftFlameOn));
				StartCoroutine(SetRightFlameStatus(!rightFlameOn));
			}
			if (isLeft || isRight)
			{
				timer.SetInterval(1);
				currentStatus = STATUS.IDLE;
			}
			break;
			
		case STATUS.DEAD:
			break;
		}
		
		// Jump tracking starts only once the fight itself begins, so leaving the ground during the
		// entrance does not count.
		if (currentStatus != STATUS.NONE && currentStatus != STATUS.APPEARING && currentStatus != STATUS.BEFORE_START)
		{
			if (!playerHasAlreadyJumped)
			{
				if (!PlayerManager.GetInstance().IsGrounded())
					playerHasAlreadyJumped = true;
					
			}
			
			else if (!playerHasTouchedFloor &&
					PlayerManager.GetInstance().IsGrounded())
			{
				Platform lastGround = PlayerManager.GetInstance().controller.lastGround;
				// Landing counts as touching the floor unless the last ground is
				// robot_final_base4; a null lastGround also counts.
				if (lastGround == null || lastGround.gameObject.name != "robot_final_base4")
					playerHasTouchedFloor = true;
			}
		}
		
		// This block shares timer with the states. The states reset timer only after arrival, when
		// no crossing is running.
		if (currentStatus != STATUS.DEAD)
		{
			if (goingLeft || goingRight)
			{
				if (timer.Update())
				{
					bossTransform.position = targetPosition;
					if (goingLeft)
					{
						goingLeft = false;
						isLeft = true;
					}
					if (goingRight)
					{
						goingRight = false;
						isRight = true;
					}
					
				}
				else
				{
					// For FRONT the curve value is subtracted from y. A curve that is 0 at both
					// ends and 2 halfway dips the boss 2 units at mid-crossing.
					Vector3 pos = Vector3.Lerp(originPosition, targetPosition, Mathfx.Hermite(0, 1, timer.GetProgress()));
					if (useGoingDownCurve)
					{
						pos.y -= goingDownCurve.Evaluate(timer.GetProgress());
					}
					bossTransform.position = pos;
				}
			}
		}
	}
	
	private void Die()
	{
		if (currentStatus == STATUS.DEAD)
			return;

		if (playerHasAlreadyJumped && !playerHasTouchedFloor)
			SocialManager.Instance.OnAchievementComplete(Achievements.BOSS_AIR_BENDER);
		
		if (!playerHasHitWithAnythingElseThanGrappin)
			SocialManager.Instance.OnAchievementComplete(Achievements.BOSS_ASSHOLE);
		
		currentStatus = STATUS.DEAD;
		
		// The boss stops hurting the player and becomes a falling physics body: drag 20 slows the
		// fall and the small z angular velocity tilts it.
		bossProxy.hurtPlayerOnTouch = false;
		bossProxy.isKinematic = false;
		bossProxy.rigidbody.useGravity = true;
		bossProxy.rigidbody.isKinematic = false;
		bossProxy.rigidbody.drag = 20;
		bossProxy.rigidbody.angularVelocity = new Vector3(0,0,0.3f);
		
		// A flame still waiting to come on must not light the wreck.
		StopAllCoroutines();
		leftFlame.gameObject.SetActiveRecursively(false);
		rightFlame.gameObject.SetActiveRecursively(false);
		StartCoroutine(SetLeftFlameStatus(false));
		StartCoroutine(SetRightFlameStatus(false));
		
		
		StartCoroutine("_Die");
	}
	
	private IEnumerator _Die()
	{
		deathParticles.SetActiveRecursively(true);
		Vector3 pos = deathParticles.transform.position;
		pos.x = bossTransform.position.x;
		pos.y = bossTransform.position.y;
		deathParticles.transform.position = pos;
		
		yield return new WaitForSeconds(1.9f);
		
		// The boss is destroyed only after the screen is fully white, so the change to the final
		// boss happens behind the fade.
		CameraTraveling.GetInstance().fullScreenFader.SetColor(Color.white);
		StartCoroutine(CameraTraveling.GetInstance().fullScreenFader.FadeIn());
		while (!CameraTraveling.GetInstance().fullScreenFader.IsFadedIn()) yield return 0;
		
		yield return 0;
		yield return new WaitForSeconds(0.5f);
		
		Destroy(this.gameObject);
		
		// Destroy takes effect at the end of the frame, so the coroutine still reaches this
		// callback.
		manager.OnMechnicalBossEnded();
	}
	
	public override void OnHit(Vector3 direction, Vector3 point, int damage, Weapons weapon, WeaponHitOrigin hitOrigin)
	{
		if (weapon != Weapons.CONTACT_BOMB)
		{
			manager.wasHitByOtherThanBomb = true;
		}
		
		// Example: from maxHealth 50, damage 5 leaves 45 and a bar of 0.9. Hits after death still
		// lower health, but Die returns early once the state is DEAD.
		health -= damage;
		lifeBar.SetProgress((float)health/maxHealth);
		
		if (weapon != Weapons.GRAPPIN)
		{
			playerHasHitWithAnythingElseThanGrappin = true;
		}
		
		if (health <= 0) Die();
	}
}
