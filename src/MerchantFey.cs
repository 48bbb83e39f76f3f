/// <summary>
/// The merchant fey the prefix tutorial meets (she opens the shop); she takes no damage.
/// </summary>
public class MerchantFey : Enemy
{
}
