/// <summary>
/// A coin pack of the market: coins it adds and its price as the store formats it.
/// </summary>
public class ProductCompact
{
    public int addPoints;
    public string fPrice;
}
