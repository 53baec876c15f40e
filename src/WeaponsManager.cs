/*
 * Tracks each of the three weapons' levels and the equipped weapon. Awake loads them from
 * PlayerPrefs, each property setter writes its change back, and the next LateUpdate makes one
 * save. Weapon types are 1 gun, 2 shotgun and 3 machine gun, and a level indexes that weapon's
 * ammo and price arrays. Level 0 makes WeaponButton offer a purchase, and equipping needs a level
 * above 0. Setting the equipped weapon refreshes all shop buttons and pushes the new ammo to
 * MainScript, which keeps the shop and the game in step.
 */
using UnityEngine;
using System.Text.RegularExpressions;

public class WeaponsManager : MonoBehaviour {

	public static WeaponsManager instance;

	public int[] gunAmmoList, shotGunAmmoList, machineGunAmmoList, gunPrices, shotGunPrices, machineGunPrices;
	public string[] gunNames, shotGunNames, machineGunNames;

	public WeaponButton[] buttons;

	int _gunLevel, _shotGunLevel, _machineGunLevel, _eqiuppedGun;
	bool changed;

	void Awake () {
		instance = this;
		Init();
	}

	void Init() {
		_gunLevel = PlayerPrefs.GetInt("gunLevel");
		_shotGunLevel = PlayerPrefs.GetInt("shotGunLevel");
		_machineGunLevel = PlayerPrefs.GetInt("machineGunLevel");
		_eqiuppedGun = PlayerPrefs.GetInt("eqiuppedGun");

		// Assigning through the property, not the field, runs the button refresh and the ammo push
		// at startup, so MainScript.instance and the buttons must already exist.
		eqiuppedGun = _eqiuppedGun;
	}


	public void Reset() {
		// Deletes every stored preference, not only weapon keys, then reloads the defaults here
		// and in the stats and shop.
		PlayerPrefs.DeleteAll();
		Init();
		StatsManager.instance.Init();
		ShopScreen.instance.Reset();
	}



	public int gunLevel {
		get {
			return _gunLevel;
		}
		set {
			_gunLevel = value;
			PlayerPrefs.SetInt("gunLevel", _gunLevel);
			changed = true;
		}
	}

	public int shotGunLevel {
		get {
			return _shotGunLevel;
		}
		set {
			_shotGunLevel = value;
			PlayerPrefs.SetInt("shotGunLevel", _shotGunLevel);
			changed = true;
		}
	}

	public int machineGunLevel {
		get {
			return _machineGunLevel;
		}
		set {
			_machineGunLevel = value;
			PlayerPrefs.SetInt("machineGunLevel", _machineGunLevel);
			changed = true;
		}
	}

	public int eqiuppedGun {
		get {
			return _eqiuppedGun;
		}
		set {
			_eqiuppedGun = value;
			RefreshButtons();
			PlayerPrefs.SetInt("eqiuppedGun", _eqiuppedGun);
			MainScript.instance.ammo = GetAmmo();

			changed = true;
		}
	}

	/// <summary>
	/// Several setter calls in one frame lead to a single Save.
	/// </summary>
	void LateUpdate() {
		if (changed) {
			changed = false;
			PlayerPrefs.Save();
		}
	}




	/// <summary>
	/// Returns ammo for the equipped weapon at its level; with no weapon (0) it returns 0, and the
	/// level must stay within the ammo list.
	/// </summary>
	public int GetAmmo() {
		switch (eqiuppedGun) {
			case 1:
				return gunAmmoList[gunLevel];
			case 2:
				return shotGunAmmoList[shotGunLevel];
			case 3:
				return machineGunAmmoList[machineGunLevel];
		}

		return 0;
	}


	public int GetPrice(int weaponType) {
		switch (weaponType) {
			case 1:
				// Clamped so a maxed weapon reuses its last price: with three prices and level 5
				// the index is 2.
				return gunPrices[Mathf.Max(0, Mathf.Min(gunLevel, gunPrices.Length - 1))];
			case 2:
				return shotGunPrices[Mathf.Max(0, Mathf.Min(shotGunLevel, shotGunPrices.Length - 1))];
			case 3:
				return machineGunPrices[Mathf.Max(0, Mathf.Min(machineGunLevel, machineGunPrices.Length - 1))];
		}

		return 0;
	}


	public string GetGunString() {
		switch (eqiuppedGun) {
			case 1:
				return "Gun";
			case 2:
				return "Shotgun";
			case 3:
				return "Machinegun";
		}

		return string.Empty;
	}

	public int GetWeaponLevel(int weaponType) {
		switch (weaponType) {
			case 1:
				return gunLevel;
			case 2:
				return shotGunLevel;
			case 3:
				return machineGunLevel;
		}

		return 0;
	}

	/// <summary>
	/// The ammo list has one entry per level, counting level 0, so five entries give a max level of
	/// 4.
	/// </summary>
	public int GetMaxWeaponLevel(int weaponType) {
		switch (weaponType) {
			case 1:
				return gunAmmoList.Length - 1;
			case 2:
				return shotGunAmmoList.Length - 1;
			case 3:
				return machineGunAmmoList.Length - 1;
		}

		return 0;
	}

	public void BuyWeapon(int weaponType) {
		switch (weaponType) {
			case 1:
				// Capped at max, so buying a maxed weapon keeps its level but still stores it.
				gunLevel = Mathf.Min(gunLevel + 1, GetMaxWeaponLevel(weaponType));
				break;
			case 2:
				shotGunLevel = Mathf.Min(shotGunLevel + 1, GetMaxWeaponLevel(weaponType));
				break;
			case 3:
				machineGunLevel = Mathf.Min(machineGunLevel + 1, GetMaxWeaponLevel(weaponType));
				break;
		}
	}


	void RefreshButtons() {
		for (int i = 0; i < buttons.Length; i++) {
			buttons[i].Refresh();
		}
	}

	public string GetDetails(int weaponType) {
		string result = string.Empty;

		string totalPower = string.Empty;

		int[] ammos = new int[gunAmmoList.Length];
		string[] weaponNames = new string[gunNames.Length];
		int level = 0;
		switch (weaponType) {
			case 1:
				weaponNames = gunNames;
				level = gunLevel;
				ammos = gunAmmoList;
				totalPower = "LOW";
				break;
			case 2:
				weaponNames = shotGunNames;
				level = shotGunLevel;
				ammos = shotGunAmmoList;
				totalPower = "MEDIUM";
				break;
			case 3:
				weaponNames = machineGunNames;
				level = machineGunLevel;
				ammos = machineGunAmmoList;
				totalPower = "HIGH";
				break;
		}

		// Names are indexed by level minus one and clamped: levels 0 and 1 both show the first
		// name, and level 3 shows the third.
		result += weaponNames[Mathf.Max(0, Mathf.Min(level - 1, weaponNames.Length - 1))];


		string upgrade = string.Empty;
		// A grey preview of next-level rounds appears only for owned weapons below max; level 1
		// previews ammos[2].
		if (level < ammos.Length - 1 && level > 0) {
			upgrade = "<color=grey>" + ammos[level + 1] + "</color>";
		}


		// The index is at least 1, so an unowned weapon shows the rounds it gets at level 1.
		string rounds = ammos[Mathf.Max(1, Mathf.Min(level, ammos.Length - 1))].ToString();

		// Regex.Unescape turns the escaped \n into a real newline.
		result += Regex.Unescape(@"\nDAMAGE: ") + totalPower;

		result = result + Regex.Unescape(@"\nROUNDS: ") + rounds + " " + upgrade;

		return result;
	}
}
