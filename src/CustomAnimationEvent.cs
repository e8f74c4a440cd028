/*
 * Describes one cutscene animation event as a kind plus generic string, int, bool, color and float
 * slots whose meaning depends on the kind. It is passed around as a string made by Persist, which
 * the proxies' OnCustomAnimationEvent handlers turn back into an object before acting on it.
 */
using UnityEngine;

[System.Serializable]
public class CustomAnimationEvent
{
    public enum Type
    {
        UNKNOWN,
        PLAYER_PLAY_LOOP,
        PLAYER_PLAY_ONCE,
        PLAY_DIALOG,
        ACTIVATE_GAME_OBJECT,
        ACTIVATE_CAMERA_ZONE,
        CONTROL_CAMERA,
        ACTIVATE_WEAPONS,
        PLAYER_OVERRIDE_ANIMATIONS,
        PLAY_CHILD_ANIMATION,
        PLAY_PARTICLES,
        PLAY_SOUND,
        PLAYER_LOOK_AT,
        RUMBLE_CAMERA,
        LOAD_LEVEL,
        CUSTOM_MESSAGE,
        PLAYER_FULL_CONTROL,
        END_LEVEL,
        FADE_CAMERA,
        PLAY_SONG
    }

    public Type type;

    public string sParam1;
    public string sParam2;

    public int iParam1;
    public int iParam2;

    public bool bParam1;
    public bool bParam2;

    public Color colorParam;
    /// <summary>
    /// Defaults to 1 because both proxies pass it on as a playback speed, so an event that leaves
    /// it unset plays at normal speed.
    /// </summary>
    public float fParam1 = 1.0f;

    public string Serialize()
    {
        return Persist.serializeObjectToString(this);
    }

    public static CustomAnimationEvent Unserialize(string serialized)
    {
        return (CustomAnimationEvent)Persist.deserializeObjectFromString(serialized, typeof(CustomAnimationEvent));
    }
}
