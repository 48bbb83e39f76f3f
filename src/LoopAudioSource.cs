/// <summary>
/// A looping sound taken from AudioManager's pool; it plays until it is returned.
/// </summary>
public class LoopAudioSource
{
    public AudioDefination m_sfx;
    public int m_channel;
    public bool m_isPlaying;
}
