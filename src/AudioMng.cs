using UnityEngine;

/// <summary>
/// Plays the game's sounds at the profile's sound volume and speeds the music up with the game.
/// </summary>
public class AudioMng : MonoBehaviour
{
    public enum Clip
    {
        AchievementUnlocked,
        Burn,
        CollectAbility,
        CollectCoin,
        CowAttack,
        CowKO,
        DogAttack,
        DogKO,
        FootStepLeft,
        FootStepRight,
        GameOver,
        HitHead,
        HitScreen,
        Jump,
        LevelUp,
        LevelUpScreen,
        LongJump,
        Misses,
        NewBeltEarned,
        NewHighscore,
        PigAttack,
        PigKO,
        PlayerAttackCow,
        PlayerAttackDog,
        PlayerAttackPig,
        PlayerAttackRabbit,
        PlayerDead,
        Punch,
        RabbitAttack,
        RabbitKO,
        SqueelDown,
        Taunt,
        Thump,
        Whoosh,

        Count
    }

    public AudioSource musicSource;
    public AudioSource soundSource;
    /// <summary>
    /// One clip per Clip value, in enum order.
    /// </summary>
    public AudioClip[] clips;

    public void Initialize()
    {
        musicSource.pitch = 1f;
    }

    public void Play(Clip clip)
    {
        soundSource.clip = clips[(int)clip];
        soundSource.volume = GameLogic.Instance.profile.SoundVolume;
        soundSource.Play();
    }

    /// <summary>
    /// Ratio 0 plays the music at normal pitch, ratio 1 at maxSoundPitchModifier.
    /// </summary>
    public void SetNewMusicRatio(float ratio)
    {
        musicSource.pitch = Mathf.Lerp(1f, GameLogic.Instance.maxSoundPitchModifier, ratio);
    }

    /// <summary>
    /// Back in the menu the music starts over at normal pitch.
    /// </summary>
    public void TransitionMusic()
    {
        SetNewMusicRatio(0);
        musicSource.Stop();
        musicSource.Play();
    }
}
