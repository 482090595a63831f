/*
 * Builds a product-id-to-price map from the purchase and market tables and starts the store with
 * it. BuyConsumable then starts a purchase, and ProcessPurchase or OnPurchaseFailed reports the
 * outcome to the stored callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Store purchases: opens the store with the products of the purchase and market configs (id and
/// price), and buys a consumable, telling the caller whether it was paid.
/// </summary>
public class Purchaser : SingletonMono<Purchaser>, IStoreListener
{
    public static IStoreController m_StoreController;

    private Action<bool> callBackBuy;

    private IEnumerator Start()
    {
        // Waits until the purchase table is loaded before reading both tables.
        yield return new WaitUntil(() => ConfigManager.configPurchase != null);
        Dictionary<string, float> prices = new Dictionary<string, float>();
        var products = ConfigManager.configPurchase.records.Select(record => (id: record.pay_dolla_id, record.price))
            .Concat(ConfigManager.configMarket.records.Select(record => (id: record.payDollarID, record.price)));
        foreach (var (id, price) in products)
        {
            // Empty ids are skipped, and TryAdd keeps the first price for a repeated id, so a
            // purchase-table row wins over a market row.
            if (!string.IsNullOrEmpty(id))
            {
                prices.TryAdd(id, price);
            }
        }
        UnityPurchasing.Initialize(this, prices);
    }

    public void BuyConsumable(string productId, Action<bool> callback)
    {
        // Only the latest callback is kept; the controller must already have been stored by
        // OnInitialized.
        callBackBuy = callback;
        m_StoreController.InitiatePurchase(productId);
    }

    public void OnInitialized(IStoreController controller)
    {
        m_StoreController = controller;
    }

    public void ProcessPurchase(Product product)
    {
        Debug.Log("Purchase paid: " + product.definition.id);
        callBackBuy(true);
    }

    public void OnPurchaseFailed(Product product)
    {
        Debug.Log("Purchase failed: " + (product != null ? product.definition.id : "unknown product"));
        callBackBuy(false);
    }
}
