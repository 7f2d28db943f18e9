// A plain stand-in for the app store's billing (no store here): it lists the products asked for,
// with no price, and answers every purchase unpaid. Only a test may set paid.
using System;

public static class Billing
{
    /// <summary>
    /// A product as the store lists it; the price is the store's display text.
    /// </summary>
    public class Product
    {
        public string id;
        public string price;
    }

    /// <summary>
    /// False: every purchase answers unpaid. Only test code sets it to true.
    /// </summary>
    public static bool paid = false;

    /// <summary>
    /// Connects to the store; the stand-in is always reachable.
    /// </summary>
    public static bool Open()
    {
        Console.WriteLine("[Billing] opened");
        return true;
    }

    public static void Close()
    {
        Console.WriteLine("[Billing] closed");
    }

    public static Product GetProduct(string id)
    {
        return new Product { id = id, price = "-" };
    }

    /// <summary>
    /// Returns whether the product was paid for.
    /// </summary>
    public static bool Purchase(string id)
    {
        Console.WriteLine("[Billing] purchase " + id + (paid ? ": paid" : ": unpaid"));
        return paid;
    }
}
