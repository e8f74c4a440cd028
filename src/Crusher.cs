/*
 * Kills the player if it is inside the trigger while the crusher animation's looped time is
 * between 0.895 and 1.5. Each time the looped time crosses 1.0, it plays a crunch sound, a camera
 * rumble and particles, but only while the camera is within minGrossDistance horizontally.
 */
using UnityEngine;

public class Crusher : Element
{
	bool isPlayerUnder;
	
	public Animation targetAnimation;
	
	float lastAnimTime;
	public AudioClip crunchClip;
	
	public ParticleEmitter particles;
	public float minGrossDistance = 8;
	
	void OnTriggerStay(Collider other)
	{
		if (other.tag == "Player")
		{
			isPlayerUnder = true;
		}
	}
	
	void Update()
	{
		float animTime = targetAnimation[targetAnimation.clip.name].time%targetAnimation.clip.length;
		
		if (animTime>0.895f && animTime<1.5f)
		{
			if (isPlayerUnder)
			{
				PlayerManager.GetInstance().Kill();
				isPlayerUnder = false;
			}
		}
		
		if (CameraTraveling.GetInstance()!=null)
		{
			if (Mathf.Abs(CameraTraveling.GetInstance().transform.position.x-transform.position.x)<minGrossDistance)
			{
				if (lastAnimTime<1.0f && animTime>=1.0f)
				{
					OneShotAudioSource.PlayOneShotAudio(crunchClip,transform.position);
					
					CameraTraveling.GetInstance().Rumble(0.05f, 0.2f);
					
					particles.Emit();
				}
			}
		}
		
		lastAnimTime = animTime;
		
		// Cleared each Update, so a kill needs an OnTriggerStay since the previous frame.
		isPlayerUnder = false;
	}
}
