/// <summary>
/// The corrupted lantern of the prefix tutorial: fought like a monster, captured when its health is
/// gone (MonsterManager.LumiCapture).
/// </summary>
public class CorruptedLumi : Enemy
{
    protected override void UpdateHealthBar()
    {
        ManagerBase<StageManagerUI>.Instance.UpdateLumiHealthBar(this);
    }

    protected override void Die()
    {
        ManagerBase<MonsterManager>.Instance.LumiCapture(this);
    }
}
