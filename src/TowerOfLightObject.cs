/// <summary>
/// The tower of light the prefix tutorial introduces; it takes no damage.
/// </summary>
public class TowerOfLightObject : Enemy
{
}
