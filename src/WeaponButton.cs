/*
 * A shop row for one weapon type. Refresh reads the details, level, equipped state and price from
 * WeaponsManager and restyles the texts, sprites and buy control. Buying spends the price, raises
 * the level and equips the weapon, or opens the coins popup when the balance is short. Equipping
 * works only for weapons whose level is above 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class WeaponButton : MonoBehaviour {

	[HideInInspector]
	public Button equipButton, button;
	[HideInInspector]
	public Image bigbutton;
	[HideInInspector]
	public GameObject buyObject;
	public int weaponType;
	[HideInInspector]
	public Text details, buttonText, priceText;
	[HideInInspector]
	public Sprite equippedBKG, notEquippedBKG, equippedBTN, notEquippedBTN, equippedBTN_pressed, notEquippedBTN_pressed;

	/// <summary>
	/// Cached by Refresh; BuyButtonTapped compares the balance against it.
	/// </summary>
	public int price;


	[HideInInspector]
	public Color equippedColor, notEquippedColor;


	void Start() {
		Refresh();
	}

	public void Refresh() {
		details.text = WeaponsManager.instance.GetDetails(weaponType);

		details.color = WeaponsManager.instance.eqiuppedGun == weaponType ? equippedColor : notEquippedColor;


		// Level 0 shows "buy", levels below max show "upgrade", and at max level the buy control
		// is hidden.
		if (WeaponsManager.instance.GetWeaponLevel(weaponType) == 0) {
			buttonText.text = "buy";
			buyObject.SetActive(true);

		} else if (WeaponsManager.instance.GetWeaponLevel(weaponType) < WeaponsManager.instance.GetMaxWeaponLevel(weaponType)) {
			buttonText.text = "upgrade";
			buyObject.SetActive(true);

		} else {
			buyObject.SetActive(false);
		}

		bigbutton.sprite = WeaponsManager.instance.eqiuppedGun == weaponType ? equippedBKG : notEquippedBKG;

		// SpriteState is a struct, so it is copied, edited and assigned back to both buttons.
		SpriteState spriteState = equipButton.spriteState;
		spriteState.pressedSprite = WeaponsManager.instance.eqiuppedGun == weaponType ? equippedBTN_pressed : notEquippedBTN_pressed;
		equipButton.image.sprite = WeaponsManager.instance.eqiuppedGun == weaponType ? equippedBTN : notEquippedBTN;
		equipButton.spriteState = spriteState;
		button.spriteState = spriteState;
		
		price = WeaponsManager.instance.GetPrice(weaponType);
		// Formats with thousands separators, so 12500 becomes "12,500" after the prefix character.
		priceText.text = "Ä" + price.ToString("#,##0");
	}


	public void BuyButtonTapped() {
		if (StatsManager.instance.balance >= price) {
			ShopScreen.instance.Buy(price);
			WeaponsManager.instance.BuyWeapon(weaponType);
			// Setting the equipped gun makes the manager refresh every button and reload ammo,
			// which also refreshes this price.
			WeaponsManager.instance.eqiuppedGun = weaponType;

		} else {
			CoinsPopup.instance.Show();
		}

		// unlock GunCollector in GameCenter
		if (WeaponsManager.instance.gunLevel == 3 && WeaponsManager.instance.shotGunLevel == 3 && WeaponsManager.instance.machineGunLevel == 3) {
			// Checked after each tap, whether or not a purchase happened, once all three weapons
			// are at level 3.
			LoginController.instance.GunCollector();
		}
	}


	public void EquipButtonTapped() {
		if (WeaponsManager.instance.GetWeaponLevel(weaponType) > 0) {
			WeaponsManager.instance.eqiuppedGun = weaponType;
		}
	}


	void Update () {
	
	}
}
