/*
 * Swings a hanging cage as a pendulum that the player pumps with left and right input, then drops
 * it onto an enemy once the swing peaks. Each frame Update first calls TakeControl, which takes
 * the player manager and locks player controls, and nothing else runs until that manager is set. A
 * one-second swing timer splits the motion into phases: each phase eases the chain angle toward a
 * target scaled by currentAmplitude, and input that matches the phase raises that amplitude.
 * Reaching full amplitude arms one last swing, during which the chains break, the cage flies at
 * the enemy and explodes, and control returns to the player.
 */
using UnityEngine;

public class BeginningCage : Element {
	public Transform cageParent;
	public Transform chainOrigin;
	public Platform[] movingPlatforms;
	private float currentAngle;
	private float chainDistance;
	public float currentAmplitude;
	private bool goingLeft;
	private bool goingRight;
	public Transform playerTransform;
	private PlayerManager _playerManager;
	private float maxAngle = 18f;
	private Vector2 amplitudeClamp = new Vector2(0.05f, 1f);
	private bool lastRun;
	private bool willBeLastRun;
	private bool chainsBlownOff;
	private float fallingSpeed;
	public AudioClip explosionClip;
	public ParticleEmitter explosionParticles;
	public ParticleEmitter breakParticles;
	public AudioClip breakSound;
	public AudioClip pushSound;
	public AudioClip pushSound2;
	public Enemy enemy;
	
	private Vector2 currentAngleTarget = Vector2.zero;
	private Timer swingTimer = new Timer();
	
	/// <summary>
	/// Runs every frame from Update once all singletons exist. When the level has an editor spawn
	/// the component switches itself off, so _playerManager stays null and Update does nothing
	/// more.
	/// </summary>
	public void TakeControl(){
		if(StaticLoader.GetInstance().levelLoader.GetCurrentLevel().editorSpawn != null){
			enabled = false;
			return;
		}
		_playerManager = PlayerManager.GetInstance();
		PlayerManager.GetInstance().SetWeaponsEnabled(false);
		PlayerManager.GetInstance().DisableControls(true);
	}
	
	private void Start(){
		// The chain length is measured once, so the cage keeps this distance from chainOrigin
		// however the chain is rotated later.
		chainDistance = Vector3.Distance(cageParent.position, chainOrigin.position);
		swingTimer.SetInterval(1);
		goingRight = true;
		currentAngleTarget.x = 0;
		currentAngleTarget.y = 1;
	}
	
	private void Update(){
		if(StaticLoader.GetInstance() != null){
			if(StaticLoader.GetInstance().levelLoader != null){
				if(StaticLoader.GetInstance().levelLoader.GetCurrentLevel() != null){
					if(PlayerManager.GetInstance() != null){
						TakeControl();
					}
				}
			}
		}
		
		if(_playerManager == null){
			return;
		}
		
		
		// Amplitude rises 0.13 per second while the stick pushes in the direction that matches the
		// current phase, and falls at the same rate otherwise. Pushing correctly from the 0.05
		// floor to 1 takes about 0.95 / 0.13, or roughly 7.3 seconds.
		float amplitudeSpeed = 0.13f;
		if(CustomInputManager.GetInstance().GetHorizontalAxis() > 0.5f && goingLeft){
			currentAmplitude += Time.deltaTime * amplitudeSpeed;
		}else if(CustomInputManager.GetInstance().GetHorizontalAxis() < -0.5f && goingRight){
			currentAmplitude += Time.deltaTime * amplitudeSpeed;
		}else{
			currentAmplitude -= Time.deltaTime * amplitudeSpeed;
		}
		
		
		currentAmplitude = Mathf.Clamp(currentAmplitude, amplitudeClamp.x, amplitudeClamp.y);
		if(lastRun){
			currentAmplitude = 1;
		}
		
		// At the end of each phase the angle snaps to its target and becomes the next phase's
		// start. Going-right phases then aim at -18 times the amplitude and going-left phases at
		// +18 times the amplitude. The very first phase starts from 0 with a target sign of +1.
		if(goingRight || goingLeft){
			if(swingTimer.Update()){
				currentAngle = currentAngleTarget.y * maxAngle * currentAmplitude;
				swingTimer.ReStart();
				if(goingRight){
					if(willBeLastRun){
						lastRun = true;
					}
					goingRight = false;
					goingLeft = true;
					if(currentAmplitude > 0.1f){
						// The push sound is skipped while the amplitude is near its 0.05 floor, so
						// a cage barely moving stays silent.
						OneShotAudioSource.PlayOneShotAudio(pushSound, cageParent.position);
					}
					currentAngleTarget.x = currentAngle;
					currentAngleTarget.y = 1;
				}else if(goingLeft){
					if(willBeLastRun){
						lastRun = true;
					}
					goingLeft = false;
					goingRight = true;
					if(currentAmplitude > 0.1f){
						OneShotAudioSource.PlayOneShotAudio(pushSound2, cageParent.position);
					}
					currentAngleTarget.x = currentAngle;
					currentAngleTarget.y = -1;
				}
			}else{
				// Once the amplitude reaches 1 in the middle of a swing, the next phase change
				// sets lastRun, which then pins the amplitude to 1 for the final swing.
				if(currentAmplitude >= 1f){
					willBeLastRun = true;
				}
				// The end point uses the live amplitude, so pushing or letting go during a swing
				// moves the target while the swing is under way.
				currentAngle = Mathf.Lerp(currentAngleTarget.x, currentAngleTarget.y * maxAngle * currentAmplitude, Mathfx.Hermite(0, 1, swingTimer.GetProgress()));
			}
		}
		
		// The chains break 30% of the way into the final swing, which is 0.3 seconds with the
		// one-second interval. The break particles are first moved under the scene's temp
		// transform so they stay at their position once detached.
		if(lastRun && !chainsBlownOff && swingTimer.GetProgress() > 0.3f){
			Vector3 fxPosition = breakParticles.transform.position;
			breakParticles.transform.parent = SceneInfo.GetInstance().GetTempTransform();
			breakParticles.transform.position = fxPosition;
			OneShotAudioSource.PlayOneShotAudio(breakSound, fxPosition);
			breakParticles.Emit();
			FXUtils.BlowRecursively(chainOrigin, 500, (chainOrigin.position+cageParent.position)/2f, 60, 0.5f);
			fallingSpeed = 10;
			chainsBlownOff = true;
		}
		
		if(chainsBlownOff){
			// The cage heads straight for the enemy, starting at 10 units per second and gaining 7
			// per second. Because the timer keeps running, the explosion comes at 60% progress,
			// about 0.3 seconds after the break, when the speed is roughly 12.1.
			fallingSpeed += Time.deltaTime * 7;
			cageParent.Translate((enemy.transform.position-cageParent.transform.position).normalized * Time.deltaTime * fallingSpeed);
			if(swingTimer.GetProgress() > 0.6f){
				OneShotAudioSource.PlayOneShotAudio(explosionClip, cageParent.position);
				explosionParticles.Emit();
				FXUtils.BlowRecursively(cageParent, 200, cageParent.position, 60, 0.5f);
				enemy.Die();
				_playerManager.EnableControls();
				HUDShowCollectibleCount.GetInstance().FadeHUDIn();
				SocialManager.Instance.OnAchievementComplete(Achievements.ANOTHER_WORLD);
				enabled = false;
				return;
			}
		}else{
			// While still attached, the cage hangs chainDistance along the rotated chain's down
			// axis, and that makes the pendulum motion.
			chainOrigin.rotation = Quaternion.AngleAxis(currentAngle, Vector3.forward);
			
			cageParent.position = chainOrigin.position + (-chainOrigin.up * chainDistance);
		}
		
		// The player root is copied onto playerTransform every frame after the cage moves, so the
		// player rides along with the cage.
		Transform playerRoot = _playerManager.playerRoot.transform;
		playerRoot.position = playerTransform.position;
		playerRoot.rotation = playerTransform.rotation;
		
	}
}
