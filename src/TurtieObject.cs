/// <summary>
/// The sleeping turtie the prefix tutorial finds; it takes no damage.
/// </summary>
public class TurtieObject : Enemy
{
}
