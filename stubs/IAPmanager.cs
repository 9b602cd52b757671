// Stand-in for the billing service (IAPmanager): every purchase is declined and nothing is granted.
using System;

public class IAPmanager
{
    public static IAPmanager Instance = new IAPmanager();

    public void BuyGold(int index) => Console.WriteLine($"billing: gold pack {index} declined, nothing granted");
}
