using System;

/// <summary>
/// A row of the balance sheet: the ability's name and its level prices, such as "100 200 400".
/// </summary>
public class UpgradableCloudData
{
    public string name;
    public string prices;

    public int[] Prices()
    {
        return Array.ConvertAll(prices.Split(' ', StringSplitOptions.RemoveEmptyEntries), int.Parse);
    }
}
