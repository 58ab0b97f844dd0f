/*
 * Asks the store to buy ad removal and tracks the wait: IsBusy stays true until the store answers,
 * and only a paid answer turns Main's ads off.
 */
using UnityEngine;

public class IAPManager : MonoBehaviour
{
    private static IAPManager instance;
    public static IAPManager Instance { get { return instance; } }

    /// <summary>
    /// True from a purchase request until the store answers.
    /// </summary>
    public bool IsBusy { get; private set; }

    void Awake()
    {
        instance = this;
    }

    public void RemoveBanner()
    {
        IsBusy = true;
        Store.Purchase("remove_ads", OnStoreAnswer);
    }

    void OnStoreAnswer(bool bought)
    {
        IsBusy = false;
        if (bought)
        {
            Main.Instance.AdsShow = false;
        }
    }
}
