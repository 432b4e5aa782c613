/*
 * Drives one shop tile for a clothing item of one customizer type. On Start it shows the item's
 * sprite from PlayerManager's customizer and works out the locked state from the price saved in
 * SaveManager: a saved 0 means owned, and a negative value means nothing is saved yet, so the
 * inspector priceCount is stored. BuyItem charges gold, a rewarded video or a level requirement,
 * records price 0 and the worn clothes, then ChangeItem forwards the tile to PlayerCustomizer,
 * selects it and deselects its siblings under the same parent.
 */
using UnityEngine;
using UnityEngine.UI;

public class CustomizerItem : MonoBehaviour
{
	public int itemID;
	public Customizer.Type customizerType;
	public PriceType priceType;
	public int priceCount;
	public Statu statu;

	public bool selected = false;

	public GameObject BuyButton;
	public Image ClothImage;
	public Image border;
	public Image background;
	public Image info;

	public Image priceTypeImage;
	public Text priceText;

	public Sprite lockIcon;
	public Sprite tickIcon;
	public Sprite GoldSprite;
	public Sprite RewardedSprite;
	public Sprite LevelSprite;

	private Color activeBackgroundColor = new Color(0.28f, 0.28f, 0.28f, 0.25f);
	private Color passiveBackgroundColor = new Color(0f, 0f, 0f, 0.25f);

	public bool isNullItem;

	private void Start()
	{
		// A missing clothes entry or a tile marked as the null item hides the image, leaving the
		// tile empty.
		if (PlayerManager.instance.customizer.clothesTypes[(int)customizerType].clothes[itemID] == null || isNullItem)
		{
			ClothImage.enabled = false;
		} else
		{
			Sprite clothSprite = PlayerManager.instance.customizer.clothesTypes[(int)customizerType].clothes[itemID].GetComponent<Mc_Attachment>().sprite;

			if (clothSprite != null)
				ClothImage.sprite = clothSprite;
		}

		SetStatus();
	}

	public void BuyItem()
	{
		switch (priceType)
		{
			case PriceType.Free:
				UnlockItem();
				break;

			case PriceType.Gold:
				// Without enough gold nothing is bought, but ChangeItem below still runs, so the
				// locked item is selected and previewed.
				if (GoldManager.instance.GoldCount >= priceCount)
				{
					SaveManager.SetCustomizerItemPrice((int)customizerType, itemID, 0);
					GoldManager.instance.IncreaseGoldCount(-priceCount);
					SaveManager.SetPlayerClothes((int)customizerType, itemID);
					UnlockItem();

					FirebaseManager.instance.SendEvent("clothes_spend_gold");
				}
				break;

			case PriceType.Rewarded:
				// Unlocked and kept as a gold purchase is, once the video was watched to the end.
				AdSystem.instance.ShowRewardedVideo(() =>
				{
					SaveManager.SetCustomizerItemPrice((int)customizerType, itemID, 0);
					SaveManager.SetPlayerClothes((int)customizerType, itemID);
					UnlockItem();
				}, null);
				break;

			case PriceType.Level:
				// Compares the level saved for the current world order position with priceCount.
				if (SaveManager.GetLevel(Config.WorldOrderIndex) >= priceCount)
				{
					SaveManager.SetCustomizerItemPrice((int)customizerType, itemID, 0);
					SaveManager.SetPlayerClothes((int)customizerType, itemID);
					UnlockItem();
				}
				break;
		}

		// Runs for every price type, failed purchases included; for Rewarded it runs at once,
		// before the video callback unlocks the item.
		ChangeItem();
	}

	public void SetStatus()
	{
		//0 => Unlocked
		//-1 => Price not set yet
		int priceCheck = SaveManager.GetCustomizerItemPrice((int)customizerType, itemID);

		// On the first run the inspector price is saved, so later runs find it; the item stays
		// locked and the buy button is set up below.
		if (priceCheck < 0)
		{
			SaveManager.SetCustomizerItemPrice((int)customizerType, itemID, priceCount);
		} else if (priceCheck == 0)
		{
			// Returns before the price text and buy button are touched, so an owned item shows no
			// price.
			UnlockItem();
			return;
		}

		priceText.text = priceCount.ToString();

		switch (priceType)
		{
			case PriceType.Free:
				// Free items are unlocked here without saving price 0, so they pass through this
				// branch again on every Start.
				UnlockItem();
				break;

			case PriceType.Gold:
				BuyButton.SetActive(true);
				priceTypeImage.sprite = GoldSprite;
				break;

			case PriceType.Rewarded:
				BuyButton.SetActive(true);
				priceTypeImage.sprite = RewardedSprite;
				break;

			case PriceType.Level:
				BuyButton.SetActive(true);
				priceTypeImage.sprite = LevelSprite;
				break;
		}
	}

	public void UnlockItem()
	{
		BuyButton.SetActive(false);
		statu = Statu.Unlocked;

		ClothImage.transform.localPosition = Vector3.zero;
	}

	public void ChangeItem()
	{
		//Linking customizer item in class to customizer item in gameobject
		PlayerCustomizer.instance.ChangeItem(this);

		//Deselect other items
		for (int i = 0; i < transform.parent.childCount; i++)
		{
			// Every sibling under the same parent must carry a CustomizerItem, because the result
			// is used without a null check.
			if (transform.parent.GetChild(i).GetComponent<CustomizerItem>() != this)
				transform.parent.GetChild(i).GetComponent<CustomizerItem>().DeselectItem();
		}

		SelectItem();


		FirebaseManager.instance.SendEvent("clothes_clicked");
	}

	public void SelectItem()
	{
		selected = true;
		border.color = new Color32(191, 182, 64, 255);
		background.color = activeBackgroundColor;
		info.sprite = tickIcon;

		// A locked item can be selected to preview it, but it is saved as worn only once unlocked.
		if (statu == Statu.Unlocked)
			SaveManager.SetPlayerClothes((int)customizerType, itemID);
	}

	public void DeselectItem()
	{
		selected = false;
		border.color = Color.gray;
		background.color = passiveBackgroundColor;
		info.sprite = lockIcon;
	}

	public enum PriceType
	{
		Free,
		Gold,
		Rewarded,
		Level
	}

	public enum Statu
	{
		Locked,
		Unlocked
	}
}
