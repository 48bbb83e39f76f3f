/// <summary>
/// The turtie of the prefix tutorial that is fought (its health is the daily boss's); the tutorial
/// captures it (StageManager.TurtieCaptured).
/// </summary>
public class ErebusTurtie : Enemy
{
}
