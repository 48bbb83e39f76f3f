using System;

namespace GameSettings
{
    /// <summary>
    /// A skill node of an auto creature: at a level of the creature (and again, for the evolved form,
    /// at that level past the evolve level) it adds its stat to the global stats.
    /// </summary>
    [Serializable]
    public class CreatureSkill
    {
        public int m_levelRequirement;
        public Stat m_stat;
        public tk2dSpriteData m_activeSprite;
    }
}
