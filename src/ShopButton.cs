/// <summary>
/// A buy button that shows its price beside a currency icon.
/// </summary>
public class ShopButton : CommonButton
{
    public IconText m_price;

    public void SetText(string text, bool resize)
    {
        m_price.SetText(text, resize);
    }
}
