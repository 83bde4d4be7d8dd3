// Stand-in for the analytics service: logs each event instead of sending it.
using System;

public class LANRIDORFlurry
{
    public static readonly LANRIDORFlurry Instance = new LANRIDORFlurry();

    public void pSetEventKeyVal(string key, string value)
    {
        Console.WriteLine("Analytics: " + key + " = " + value);
    }
}
