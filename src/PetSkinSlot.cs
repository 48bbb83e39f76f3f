/// <summary>
/// A pet skin as the player has it: its data, and whether the player has obtained it.
/// </summary>
public class PetSkinSlot
{
    public PetSkinData m_petData;
    public bool m_obtained;

    public PetSkinSlot(PetSkinData petData)
    {
        m_petData = petData;
    }
}
