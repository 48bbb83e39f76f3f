using System.Collections.Generic;

/// <summary>
/// Plays the sound effects on their channels. There is no audio device here, so nothing is heard; the
/// looping sources still come from a pool and go back to it.
/// </summary>
public class AudioManager : ManagerBase<AudioManager>
{
    public enum AUDIO_SOURCE_TYPE
    {
        SFX,
        BOSS_BATTLE
    }

    // The channel the one-shot effects play on (the guild boss scene has its own).
    public int m_sfxChannel;

    readonly Stack<LoopAudioSource> m_loopPool = new Stack<LoopAudioSource>();

    public void PlaySFX(AudioDefination sfx, int source = 0)
    {
    }

    public LoopAudioSource PlayLoopSFX(AudioDefination sfx, int source, bool fadeIn)
    {
        LoopAudioSource loop = m_loopPool.Count > 0 ? m_loopPool.Pop() : new LoopAudioSource();
        loop.m_sfx = sfx;
        loop.m_channel = source;
        loop.m_isPlaying = true;
        return loop;
    }

    public void ReturnAudioObject(LoopAudioSource loop, bool fadeOut = false)
    {
        if (loop == null || !loop.m_isPlaying)
            return;
        loop.m_isPlaying = false;
        m_loopPool.Push(loop);
    }

    public void SelectSFXChannel(int channel)
    {
        m_sfxChannel = channel;
    }
}
