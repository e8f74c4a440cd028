/*
 * Handles player-related animation events from a cutscene and drives the player's Animation, the
 * camera target and several player options. OnCustomAnimationEvent decodes a serialized
 * CustomAnimationEvent and dispatches on its kind, while PlayPlayerAnimationOnce and
 * PlayPlayerAnimationLoop take plain strings. When the player Animation is not assigned, it is
 * fetched lazily from the PlayerManager's controller. Cutscene assigns cameraTransform and
 * currentCutscene when it starts.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PlayerAnimationProxy : MonoBehaviour
{
	public Animation _playerAnimation;
	public Transform cameraTransform;
    public Cutscene currentCutscene;
	
	public void OnCustomAnimationEvent(string serialized)
	{
		CustomAnimationEvent evt = CustomAnimationEvent.Unserialize(serialized);

        switch(evt.type)
        {
            case CustomAnimationEvent.Type.PLAYER_PLAY_ONCE:
                // bParam1 skips the cross-fade, and sParam2 names the looping follow-up clip.
                PlayPlayerAnimation(evt.sParam1, evt.sParam2, evt.fParam1, WrapMode.Once, evt.bParam1);
                break;

            case CustomAnimationEvent.Type.PLAYER_PLAY_LOOP:
                PlayPlayerAnimation(evt.sParam1, null, evt.fParam1, WrapMode.Loop, evt.bParam1);
                break;

            case CustomAnimationEvent.Type.CONTROL_CAMERA:
                if (Application.isPlaying)
                {
                    // bParam1 hands the camera to cameraTransform and false releases it; bParam2
                    // additionally calls Teleport.
                    if (evt.bParam1)
                        CameraTraveling.GetInstance().targetTransform = cameraTransform;
                    else
                        CameraTraveling.GetInstance().targetTransform = null;

                    if (evt.bParam2)
                        CameraTraveling.GetInstance().Teleport();
                }
                break;

            case CustomAnimationEvent.Type.ACTIVATE_WEAPONS:
                // Weapons and animation overrides change only in play mode, so editor previews
                // leave the player manager alone.
                if (Application.isPlaying)
                    PlayerManager.GetInstance().SetWeaponsEnabled(evt.bParam1);
                break;

            case CustomAnimationEvent.Type.PLAYER_OVERRIDE_ANIMATIONS:
                if (Application.isPlaying)
                    PlayerManager.GetInstance().controller.dontAnimate = evt.bParam1;
                break;

            case CustomAnimationEvent.Type.PLAYER_FULL_CONTROL:
                // Acts only while a cutscene has registered itself as current.
                if (currentCutscene != null)
                    currentCutscene.SetFullControl(evt.bParam1);
                break;

            default: break;
        }
	}
	
	private void GetPlayerAnimation()
	{
		// Keeps an inspector-assigned Animation and looks one up only when the field is empty and
		// a player manager exists.
		if (_playerAnimation == null && PlayerManager.GetInstance() != null)
			_playerAnimation = PlayerManager.GetInstance().controller._animation;
	}
	
	public void PlayPlayerAnimationOnce(string str)
	{
		string queue = null;
		string animName = str;
		
		// A "|" splits the argument, so "Wave|Idle" plays Wave once and then loops Idle; a "|" at
		// index 0 is not treated as a separator.
		int index = str.IndexOf("|");
		if (index > 0)
		{
			animName = str.Substring(0, index);
			queue = str.Substring(index + 1);
		}
		
		PlayPlayerAnimation(animName, queue, 1.0f, WrapMode.Once, false);
	}
	
	public void PlayPlayerAnimationLoop(string str)
	{
		PlayPlayerAnimation(str, null, 1.0f, WrapMode.Loop, false);
	}
	
	/// <summary>
	/// Unknown names are skipped. In the editor, clips switch instantly; in play mode they
	/// cross-fade over 0.2 s unless dontFade is set.
	/// </summary>
	private void PlayPlayerAnimation(string animName, string queue, float speed, WrapMode wrapMode, bool dontFade)
	{
		GetPlayerAnimation();
        if (_playerAnimation != null)
        {
            AnimationState animState = _playerAnimation[animName];
            if (animState != null)
            {
                animState.speed = speed;
                animState.wrapMode = wrapMode;
                if (Application.isPlaying)
                {
                    if (dontFade)
                        _playerAnimation.Play(animName);
                    else
                        _playerAnimation.CrossFade(animName, 0.2f);
                }
                else
                {
                    _playerAnimation.Play(animName);
                }

                // Player animation is held off for length / speed seconds: a 3 s clip at speed 1.5
                // gives 2 s.
                if (PlayerManager.GetInstance() != null)
                    PlayerManager.GetInstance().DisableAnimationFor(animState.length / animState.speed);
            }

            // The queued clip loops at speed 1 and starts once the other clips complete.
            if (queue != null)
            {
                animState = _playerAnimation[queue];
                if (animState != null)
                {
                    animState.speed = 1.0f;
                    animState.wrapMode = WrapMode.Loop;
                    if (Application.isPlaying)
                    {
                        if (dontFade)
                            _playerAnimation.PlayQueued(queue, QueueMode.CompleteOthers, PlayMode.StopAll);
                        else
                            _playerAnimation.CrossFadeQueued(queue, 0.2f, QueueMode.CompleteOthers, PlayMode.StopAll);
                    }
                    else
                    {
                        _playerAnimation.PlayQueued(queue, QueueMode.CompleteOthers, PlayMode.StopAll);
                    }
                }
            }
        }
	}
}
