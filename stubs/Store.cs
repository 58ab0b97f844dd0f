// Stand-in for the app store's billing service: it prints what it is asked and answers two seconds
// later, unpaid unless a test has set answerPaid.
using System;
using UnityEngine;

public static class Store
{
    public static bool answerPaid;

    public static void Purchase(string productId, Action<bool> onAnswer)
    {
        Console.WriteLine("Store: asked to buy " + productId);
        bool paid = answerPaid;
        Engine.Later(2, () =>
        {
            Console.WriteLine("Store: " + productId + (paid ? " bought" : " not bought"));
            onAnswer(paid);
        });
    }
}
