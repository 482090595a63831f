/*
 * Fills four shop sections: combo packets, gold, cash and keys. Each Load method instantiates one
 * prefab per config record into its container the first time its list is empty, and keeps the
 * instances in a per-section list. Later calls only reactivate those instances. Gold, cash and
 * keys read their purchase lists through shop records 2, 1 and 3. Packets are read by id from 1 up
 * to the packet record count. Each detail component's Setup gets the record id and this instance.
 */
using System;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using UnityEngine.Purchasing;

public class ShopViewShowGoods : MonoBehaviour
{
    public ShopView shopView;
    [SerializeField] private RectTransform goldContainer;
    [SerializeField] private RectTransform cashContainer;
    [SerializeField] private RectTransform packetContainer;
    [SerializeField] private RectTransform keyContainer;
    public GameObject itemComboPacket;
    public GameObject itemCash;
    public GameObject itemGold;
    public GameObject itemKey;
    
    /// <summary>
    /// Overwritten by whichever of the gold, cash or key loads ran most recently.
    /// </summary>
    private ConfigShopRecord configShopRecord;

    /// <summary>
    /// Empty until the first load of each section; a non-empty list means that section's items
    /// already exist.
    /// </summary>
    private List<GameObject> lsItemComboPacket = new List<GameObject>();
    private List<GameObject> lsItemGold = new List<GameObject>();
    private List<GameObject> lsItemCash = new List<GameObject>();
    private List<GameObject> lsItemKey = new List<GameObject>();

    public void LoadComboPacket()
    {
        if (lsItemComboPacket.Count <= 0)
        {
            // Ids are looked up as 1 through the record count; for example, 3 records are read as
            // ids 1, 2 and 3.
            for (int i = 1; i <= ConfigManager.configPacket.records.Count; i++)
            {
                ConfigPacketRecord record = ConfigManager.configPacket.GetRecord(i);
                GameObject itemGo = Instantiate(itemComboPacket, packetContainer);
                ItemComboPacketDetail itemDetail = itemGo.GetComponent<ItemComboPacketDetail>();
                itemDetail.Setup(record.id, this);
                
                if(!lsItemComboPacket.Contains(itemGo)) lsItemComboPacket.Add(itemGo);
            }
        }
        else
        {
            // Later calls only turn the existing items back on, so config changes after the first
            // load are not picked up.
            lsItemComboPacket.ForEach(x=> x.SetActive(true));
        }
    }

    public void LoadItemGold()
    {
        if (lsItemGold.Count <= 0)
        {
            // Shop record 2 gives the purchase id whose list fills the gold section.
            configShopRecord = ConfigManager.configShop.GetRecord(2);
            List<ConfigPurchaseRecord> purchaseRecords =
                ConfigManager.configPurchase.GetListPurchaseID(configShopRecord.purchase_id);
            foreach (ConfigPurchaseRecord record in purchaseRecords)
            {
                GameObject itemGo = Instantiate(itemGold, goldContainer);
                ItemGoldDetail itemDetail = itemGo.GetComponent<ItemGoldDetail>();
                itemDetail.Setup(record.id, this);
                
                if(!lsItemGold.Contains(itemGo)) lsItemGold.Add(itemGo);
            }
        }
        else
        {
            lsItemGold.ForEach(x=> x.SetActive(true));
        }
    }

    public void LoadItemCash()
    {
        if (lsItemCash.Count <= 0)
        {
            // Shop record 1 gives the purchase id whose list fills the cash section.
            configShopRecord = ConfigManager.configShop.GetRecord(1);
            List<ConfigPurchaseRecord> purchaseRecords =
                ConfigManager.configPurchase.GetListPurchaseID(configShopRecord.purchase_id);
            foreach (ConfigPurchaseRecord record in purchaseRecords)
            {
                GameObject itemGo = Instantiate(itemCash, cashContainer);
                ItemCashDetail itemDetail = itemGo.GetComponent<ItemCashDetail>();
                itemDetail.Setup(record.id, this);
                
                if(!lsItemCash.Contains(itemGo)) lsItemCash.Add(itemGo);
            }
        }
        else
        {
            lsItemCash.ForEach(x=> x.SetActive(true));
        }
    }
    
    public void LoadItemKey()
    {
        if (lsItemKey.Count <= 0)
        {
            // Shop record 3 gives the purchase id whose list fills the key section.
            configShopRecord = ConfigManager.configShop.GetRecord(3);
            List<ConfigPurchaseRecord> purchaseRecords =
                ConfigManager.configPurchase.GetListPurchaseID(configShopRecord.purchase_id);
            foreach (ConfigPurchaseRecord record in purchaseRecords)
            {
                GameObject itemGo = Instantiate(itemKey, keyContainer);
                ItemKeyDetail itemDetail = itemGo.GetComponent<ItemKeyDetail>();
                itemDetail.Setup(record.id, this);
                
                if(!lsItemKey.Contains(itemGo)) lsItemKey.Add(itemGo);
            }
        }
        else
        {
            lsItemKey.ForEach(x=> x.SetActive(true));
        }
    }
}
