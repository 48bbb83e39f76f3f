/// <summary>
/// The cottage the prefix tutorial finds on the way (it opens the avatar); it takes no damage.
/// </summary>
public class CottageObject : Enemy
{
}
