/*
 * Keeps a timed list of unit cards for sale in the player's market data and shows them in a fixed
 * set of MarketObject slots. Setup reads the saved reset time. If that time has passed, it clears
 * the list, stores a new deadline, and CreateNewMarketData rolls new offers and saves them. Update
 * then counts down to the deadline each frame and rebuilds and redraws the offers when the
 * deadline is reached. ShowItemMarket colors each slot by its unit's rarity.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MarketController : MonoBehaviour
{
	public List<MarketObject> listMarketObject = new List<MarketObject>();

	public Text txtTimeReset;

	private PlayerMarketData playerMarketData;

	/// <summary>
	/// Held as a DateTime but saved as an invariant-culture string in dateTimeResetMarket; both are
	/// written together.
	/// </summary>
	private DateTime nextTimeResetMarket;

	[SerializeField]
	private List<Sprite> lstImgFrameCard;

	[SerializeField]
	private List<Sprite> lstImgFrameProcessCard;

	[SerializeField]
	private List<Color> lstColorText;

	public void Setup()
	{
		if (playerMarketData == null)
		{
			playerMarketData = SingletonMono<DataManager>.instance.PlayerData.playerMarketData;
		}
		// Time reset
		nextTimeResetMarket = DateTime.Parse(playerMarketData.dateTimeResetMarket, CultureInfo.InvariantCulture);
		if (nextTimeResetMarket <= SingletonMono<GameTimestampManager>.instance.GetCurrentTime())
		{
			playerMarketData.listMarketData.Clear();
			// Adds one period to the old deadline, not to the current time. With a 24-hour period,
			// a deadline 30 hours in the past yields one still 6 hours in the past, which Update
			// then resets from the current time.
			nextTimeResetMarket = nextTimeResetMarket + TimeSpan.FromHours(ConfigManager.configDefault.market_time_reset);
			playerMarketData.dateTimeResetMarket = nextTimeResetMarket.ToString(CultureInfo.InvariantCulture);
			playerMarketData.isResetMarket = false;

			CreateNewMarketData();
		}

		// Show
		ShowItemMarket();
	}

	private void Update()
	{


		if (nextTimeResetMarket > SingletonMono<GameTimestampManager>.instance.GetCurrentTime())
		{
			TimeSpan timeRemain = nextTimeResetMarket - SingletonMono<GameTimestampManager>.instance.GetCurrentTime();
			// Hours come from the total duration, so they can exceed 24; for example, 27 h 5 m 9 s
			// shows as 27:05:09.
			string timeRemainString = string.Format("{00:0#;00}", Mathf.Floor((float)timeRemain.TotalHours)) + ":" + string.Format("{00:0#;00}", timeRemain.Minutes) + ":" + string.Format("{00:0#;00}", timeRemain.Seconds);
			txtTimeReset.text = I2.Loc.ScriptLocalization.Get("KEY_UI_49") + timeRemainString;
		}
		else
		{
			playerMarketData.listMarketData.Clear();
			nextTimeResetMarket = SingletonMono<GameTimestampManager>.instance.GetCurrentTime() + TimeSpan.FromHours(ConfigManager.configDefault.market_time_reset);
			playerMarketData.dateTimeResetMarket = nextTimeResetMarket.ToString(CultureInfo.InvariantCulture);
			playerMarketData.isResetMarket = false;
			CreateNewMarketData();

			ShowItemMarket();
		}
	}

	private void ShowItemMarket()
	{
		int indexRare = 0;
		listMarketObject.ForEach(delegate (MarketObject item)
		{
			item.gameObject.SetActive(false);
		});
		// Slots beyond the offer count stay hidden, so listMarketObject needs at least as many
		// slots as there are offers.
		for (int i = 0; i < playerMarketData.listMarketData.Count; i++)
		{
			listMarketObject[i].gameObject.SetActive(true);
			listMarketObject[i].Setup(playerMarketData.listMarketData[i]);
			// A rarity value of 1 selects element 0 of the frame and color lists, so each list
			// needs one entry per rarity in that order.
			indexRare = (int)ConfigManager.configUnit.GetRecord(playerMarketData.listMarketData[i].idUnit).unit_rare - 1;
			// Frame Card
			listMarketObject[i].imgFrameCard.sprite = lstImgFrameCard[indexRare];
			// Frame Progress
			listMarketObject[i].imgFrameProcess.sprite = lstImgFrameProcessCard[indexRare];
			listMarketObject[i].txtPriceDollar.color = lstColorText[indexRare];
			listMarketObject[i].txtPriceItem.color = lstColorText[indexRare];
			listMarketObject[i].txtAmount.color = lstColorText[indexRare];
			listMarketObject[i].txtNameCard.color = lstColorText[indexRare];
		}
	}

	private void CreateNewMarketData()
	{
		playerMarketData.listMarketData.Clear();
		List<ConfigMarketRecord> lstConfigMarket = ConfigManager.configMarket.GetListConfigMarket(SingletonMono<DataManager>.instance.PlayerData.playerInfoData.playerCurrentLevel);
		int numberUnit = ConfigManager.configMarket.GetNumberUnitInMarket(SingletonMono<DataManager>.instance.PlayerData.playerInfoData.playerCurrentLevel);
		List<ConfigMarketRecord> lstTempConfigMarket = new List<ConfigMarketRecord>();
		// The offer count is the smaller of market_num_reward and the level's unit count; for
		// example, 6 and 4 give 4 offers.
		for (int i = 0; i < ConfigManager.configDefault.market_num_reward; i++)
		{
			if (i >= numberUnit)
			{
				break;
			}
			ConfigMarketRecord configRandom = HelperMethods.GetRandomObjectInList(lstConfigMarket);
			// Slot 0 is the ad offer and is redrawn until its unit has Brone rarity. Each later
			// slot is redrawn until its unit differs from every earlier pick.
			if (i == 0)
			{
				while (ConfigManager.configUnit.GetRecord(configRandom.unit_id).unit_rare != TypeUnitRare.Brone)
				{
					configRandom = HelperMethods.GetRandomObjectInList(lstConfigMarket);
				}
			}
			else
			{
				while (lstTempConfigMarket.Exists((ConfigMarketRecord config) => config.unit_id == configRandom.unit_id))
				{
					configRandom = HelperMethods.GetRandomObjectInList(lstConfigMarket);
				}
			}


			lstTempConfigMarket.Add(configRandom);
			playerMarketData.listMarketData.Add(new MarketData
			{
				idUnit = configRandom.unit_id,
				amount = i == 0 ? ConfigManager.configDefault.numCardWatchAdsMarket : configRandom.numCard,
				idDollarBundle = configRandom.payDollarID,
				isBought = false,
				payObjectType = configRandom.payObjectType,
				payObjectID = configRandom.payObjectID,
				payObjectNum = configRandom.payObjectNum,
				isWatchAds = i == 0
			});
		}
		SingletonMono<DataManager>.instance.SaveMarketData();
	}
}
