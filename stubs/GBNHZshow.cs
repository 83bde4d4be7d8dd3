// Stand-in for the ad service: logs the placement and shows nothing.
using System;

public class GBNHZshow
{
    public static readonly GBNHZshow Instance = new GBNHZshow();

    public void Show(string placement)
    {
        Console.WriteLine("Ad: " + placement);
    }
}
