/*
 * Runs the core loop of a zombie wave game, moving through the State values from intro or
 * tutorial, through dusk and running, to wave-over or game-over. During a wave, AddZombies spawns
 * rows on a timer into both a flat list and a grid of staggered rows, and FindBehind uses that
 * grid to find the zombies behind any zombie. A tap picks same-colored zombies into a streak,
 * which is removed after a short pause. With a gun equipped, holding for more than a quarter
 * second aims instead, and releasing fires. Level settings, kill count and elapsed time set the
 * walking speed and the spawn interval.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MainScript : MonoBehaviour, IPointerDownHandler {
	public static MainScript instance;
	public enum State { init, intro, tutorial, dusk, running, waveover, dawn, gameover };
	public State state;
	[HideInInspector] public Transform zombiePrefab;
	[HideInInspector] public Transform shirtPrefab;
	[HideInInspector] public Transform rackPrefab;
	/// <summary>
	/// Every grid row has this many slots. AddZombies centres each row in it, so a row's zombie
	/// count must not exceed it.
	/// </summary>
	int zombieMaxWidth = 8;
	[HideInInspector] public Transform parentGroup;
	[HideInInspector] public Transform targetObject;
	[HideInInspector] public SpriteRenderer aimSprite;
	public int levelIndex;
	[HideInInspector] public LevelSettings[] levels;
	[HideInInspector] public LevelSettings level;
	[HideInInspector] public Animator door1, door2;
	public float speed, progress, interval;
	public bool isClosed, didHelp, isAiming, isShooting;
	public bool noHope;
	public float elapsedTime;
	/// <summary>
	/// Holds the spawned zombies that RemoveZombie has not yet removed. selectedList is the current
	/// streak, and its first entry sets the streak's color.
	/// </summary>
	List<Zombie> zombieList = new List<Zombie>();
	List<Zombie> selectedList = new List<Zombie>();
	public InputField[] inputFields;
	[HideInInspector] public SpriteRenderer[] ammoList;
	[HideInInspector] public Sprite[] ammoSprites;
	[HideInInspector] public AudioSource[] countSources;
	[HideInInspector] public GameObject titleObject, testObject, nightLabel;
	[HideInInspector] public WagonScript[] leftWagons;
	[HideInInspector] public WagonScript[] rightWagons;
	public AudioSource cartSource;

	int countChannel;
	int startLevel = 1;
	Zombie previousZombie;
	/// <summary>
	/// Holds one array per spawned row, so a list position equals a zombie's rowIndex. Slots stay
	/// null where no zombie stands, and removed zombies stay in their slots.
	/// </summary>
	List<Zombie[]> zombieGrid;
	/// <summary>
	/// row counts the rows added so far, which is also the rowIndex of the next row. killCount
	/// feeds SpeedUp.
	/// </summary>
	int row, killCount, multiCount;
	/// <summary>
	/// aimTime counts how long the pointer has been held. Once it passes 0.25 s, a hold becomes
	/// aiming.
	/// </summary>
	float aimTime;
	/// <summary>
	/// aimPos is the aim point in local space. Vector2.zero means no shot is pending.
	/// </summary>
	Vector2 aimPos;
	bool test;
	List<Zombie> killList;
	/// <summary>
	/// _ammo is the count on screen and targetAmmo the count it moves toward. weaponType is copied
	/// from WeaponsManager in RefreshAmmo, and 0 means no gun.
	/// </summary>
	int _ammo, targetAmmo, weaponType;
	/// <summary>
	/// During dusk, setting this only stores the target, and RefreshAmmo counts up toward it. In
	/// any other state the count changes at once. Callers set 0 first so the count-up starts from
	/// zero: 0 then 3 shows three clicks 0.1 s apart.
	/// </summary>
	public int ammo {
		get { return _ammo; }
		set {
			targetAmmo = value;
			if (state != State.dusk)
				_ammo = value;
			RefreshAmmo ();
			aimSprite.color = _ammo > 0 ? Color.red : Color.gray;
		}
	}
	public void RefreshAmmo () {
		// Adds at most one round per call and reschedules itself, so the count climbs in 0.1 s
		// steps until it reaches the target.
		if (ammo < targetAmmo) {
			_ammo ++;
			countChannel ++;
			// Cycles through the audio sources so quick clicks can overlap.
			countSources[countChannel % countSources.Length].pitch = 0.8f;
			countSources[countChannel % countSources.Length].Play ();
			Invoke ("RefreshAmmo", 0.1f);
		}
		weaponType = WeaponsManager.instance.eqiuppedGun;
		// Decreases take effect at once, with no animation.
		while (ammo > targetAmmo) {
			_ammo --;
		}
		AmmoLabel.instance.Refresh (_ammo);
		// Shows one sprite per round. Gun n uses ammoSprites[n - 1].
		for (int a = 0; a < ammoList.Length; a ++) {
			ammoList[a].gameObject.SetActive (a < _ammo);
			if (weaponType > 0)
				ammoList[a].sprite = ammoSprites[weaponType - 1];
		}
	}

	void Awake () {
		instance = this;
		// Shows the current values as placeholder text in the test fields.
		inputFields[0].placeholder.GetComponent<Text>().text = startLevel.ToString();
		inputFields[1].placeholder.GetComponent<Text>().text = Time.timeScale.ToString();
	}

	public void ToggleTest () {
		test = !test;
		titleObject.SetActive (!test);
		testObject.SetActive (test);
	}

	public void SetStartLevel (InputField field) {
		// Empty or non-numeric text keeps the current start level; the start level is clamped to
		// at least 1.
		startLevel = int.TryParse (field.text, out int level) ? Mathf.Max (1, level) : startLevel;
		field.text = startLevel.ToString();
	}
	
	public void SetTimeScale (InputField field) {
		// Non-numeric text keeps the current scale, and any value is raised to at least 0.1.
		Time.timeScale = float.TryParse (field.text, out float scale) ? Mathf.Max (0.1f, scale) : Time.timeScale;
		field.text = Time.timeScale.ToString();
	}
	
	void Start () {
		zombieGrid = new List<Zombie[]>();
		aimSprite.enabled = false;
		StartScreen.instance.Hide();
		GameOverScreen.instance.Hide();
		WaveOverScreen.instance.Hide();
		PayCheckScreen.instance.Hide();
		ShopScreen.instance.Hide();
		SettingsScreen.instance.Hide();
		IntroScreen.instance.Hide();
		TutorialScreen.instance.Hide();
		CoinsPopup.instance.Hide();
		GunPopup.instance.Hide();
	}

	public void OpenDoor () {
		if (state != State.intro)
			return;
		door1.Play ("OpenDoor");
		door2.Play("OpenDoor");
	}

	public void CloseDoor () {
		if (state != State.intro)
			return;
		door1.Play("CloseDoor");
		door2.Play("CloseDoor");
	}
	
	/// <summary>
	/// Measures distance to a point 100 units above each clickable, fully faded-in zombie, keeping
	/// only those under maxDist. During a streak, already-selected zombies count at double
	/// distance, and the nearest other zombie of the streak color beats the nearest of any color.
	/// Example: a red zombie at 30, a blue one at 80, maxDist 100 and a blue streak returns the
	/// blue one. Returns null if nothing qualifies.
	/// </summary>
	Zombie FindClosest (Vector2 clickPos, Zombie lastZombie, float maxDist) {
		float streakDist = maxDist, clickDist = maxDist;
		Zombie closestClick = null, closestStreak = null;
		for (int a = 0; a < zombieList.Count; a ++) {
			Zombie zombie = zombieList[a];
			if (zombie.isClickable && zombie.fadeInAlpha == 1) {
				Vector2 targetPos = zombie.currentPos + Vector3.up * 100;
				float dist = Vector2.Distance(targetPos, clickPos); 
				if (lastZombie != null && zombie.isSelected)
					dist *= 2;
				if (dist < clickDist) {
					clickDist = dist;
					closestClick = zombie;
				}
				if (lastZombie != null && zombie != lastZombie && zombie.colorIndex == lastZombie.colorIndex && dist < streakDist) {
					streakDist = dist;
					closestStreak = zombie;
				}
			}
		}
		if (closestStreak != null)
			return closestStreak;
		if (closestClick != null)
			return closestClick;
		return null;
	}

	/// <summary>
	/// Takes the target out of any streak first. Gun 1 hits the target, gun 2 everything within 140
	/// units, gun 3 a sweep with a 0.1 s stagger per zombie. Weapon 0 hits nothing.
	/// </summary>
	void Shoot (Zombie zombie) {
		if (selectedList.Contains (zombie)) {
			zombie.Deselect();
			selectedList.Remove (zombie);
		}
		killList = new List<Zombie>();
		switch (weaponType) {
			case 1:
				killList.Add (zombie);
				break;
			case 2:
				killList = FindCloseZombies(zombie);
				break;
			case 3:
				killList = FindZombieRow(zombie);
				break;
		}
		for (int a = 0; a < killList.Count; a ++) {
			// Any hits left in the list are skipped once the clerk is dead.
			if (Clerk.instance.state == Clerk.State.dead)
				break;
			Zombie z = killList[a];
			z.Shoot (weaponType == 3 ? 0.1f * a : 0);
		}
	}

	/// <summary>
	/// The target itself is included at distance 0. Non-clickable zombies count too, but dead or
	/// jumping ones do not.
	/// </summary>
	List<Zombie> FindCloseZombies (Zombie zombie) {
		List<Zombie> closeZombies = new List<Zombie>();
		for (int a = 0; a < zombieList.Count; a ++) {
			Zombie z = zombieList[a];
			if (z.state != Zombie.State.dead && z.state != Zombie.State.jumping && z.fadeInAlpha == 1 && Vector3.Distance (zombie.currentPos, z.currentPos) < 140)
				closeZombies.Add (z);
		}
		return closeZombies;
	}

	/// <summary>
	/// Starts on the target's side (x at or below 0 counts as left) and walks the columns across.
	/// In each column it takes the clickable zombie from the oldest row, plus the clickable zombies
	/// behind it. The target comes first.
	/// </summary>
	List<Zombie> FindZombieRow (Zombie zombie) {
		List<Zombie> row = new List<Zombie>();
		bool isLeft = true;
		if (zombie != null) {
			row.Add (zombie);
			isLeft = zombie.currentPos.x <= 0;
		}
		for (int index = isLeft ? 0 : zombieMaxWidth - 1; index <= zombieMaxWidth - 1 && index >= 0; index = isLeft ? index + 1 : index - 1) {
			
			for (int a = 0; a < zombieGrid.Count; a ++) {
				Zombie z = zombieGrid[a][index];
				if (z != null && z.isClickable && z.fadeInAlpha == 1) {
					if (!row.Contains (z))
						row.Add (z);
					List<Zombie> behind = FindBehind (z);
					for (int b = 0; b < behind.Count; b ++) {
						if (behind[b].isClickable && behind[b].fadeInAlpha == 1 && behind[b].index >= 0 && behind[b].index < zombieMaxWidth && !row.Contains (behind[b]))
							row.Add (behind[b]);
					}
					// Setting a past the end stops the row scan after the first hit in this
					// column.
					a = zombieGrid.Count;
				}
			}
		}
		return row;
	}

	/// <summary>
	/// With no ammo left and no color having two clickable zombies, no streak can be made, so every
	/// zombie is told to attack.
	/// </summary>
	void CheckHopeless () {
		if (ammo == 0) {
			int[] colors = new int[ColorManager.instance.darkColors.Length];
			for (int a = 0; a < zombieList.Count; a ++) {
				if (zombieList[a].isClickable)
					colors[zombieList[a].colorIndex] ++;
			}
			for (int i = 0; i < colors.Length; i ++) {
				if (colors[i] >= 2)
					return;
			}
			for (int b = 0; b < zombieList.Count; b ++) {
				zombieList[b].Attack();
			}
		}
	}

	public void OnPointerDown (PointerEventData eventData) {
		aimTime = 0;
	}

	/// <summary>
	/// While running, this advances the clock and handles input and speed. When levelTime is
	/// reached, it closes and starts the day. Once closed and empty, it ends the wave. Zombies walk
	/// in every state.
	/// </summary>
	void Update () {
		if (state == State.running) {
			if (isClosed && didHelp)
				CheckHopeless();
			if (!isClosed) {
				// Maps the time of the wave onto half a turn: levelTime 60 and 30 s elapsed gives
				// 90 degrees.
				TimeScript.instance.angle = 180 * elapsedTime / level.levelTime;
			}
			Vector2 clickPos = Vector2.zero;
			// A second finger resets the hold, so multi-touch never starts aiming.
			if (Input.touches.Length > 1)
				aimTime = 0;
			if (aimTime > .25f)
				isAiming = true;
			foreach (Touch touch in Input.touches) {
				
				// Each new touch acts as a tap: it moves the clerk and picks a zombie.
				if (touch.phase == TouchPhase.Began) {
					aimTime = 0;
					clickPos = Camera.main.ScreenToWorldPoint(touch.position);
					targetObject.position = clickPos;
					Aim (targetObject.localPosition);
				}
			}
			if (weaponType > 0)
				GetAim ();
			if (isAiming)
				Clerk.instance.Aim (aimPos);
			SpeedUp();
			if (!isClosed) {
				elapsedTime = Mathf.Min (level.levelTime, elapsedTime + Time.deltaTime);
				// Mathf.Min clamps elapsedTime, so the equality check is met exactly at levelTime.
				if (elapsedTime == level.levelTime) {
					isClosed = true;
					TimeScript.instance.StartDay(5);
				}
			} else if (zombieList.Count == 0) {
				WaveOver();
			}
		}
		for (int b = 0; b < zombieGrid.Count; b ++) {
			for (int a = 0; a < zombieGrid[b].Length; a ++) {
				Zombie z = zombieGrid[b][a];
				if (z != null)
					zombieGrid[b][a].ZombieWalk(speed);
			}
		}
	}

	/// <summary>
	/// Treats Vector2.zero as no click. If nothing is within 100 units and the streak has two or
	/// more zombies, the streak is cashed in.
	/// </summary>
	void Aim (Vector2 clickPos) {
		previousZombie = selectedList.Count > 0 ? selectedList[0] : null;
		if (clickPos != Vector2.zero)
			Clerk.instance.Walk (clickPos.x);
		if (clickPos != Vector2.zero) {
			Zombie z = FindClosest (clickPos, previousZombie, 100);
			if (z != null)
				PickZombie (z);
			if (z == null && selectedList.Count > 1)
				ResetSelected();
		}
	}

	/// <summary>
	/// Fires at the zombie nearest aimPos within 200 units. A shot with no zombie found spends no
	/// ammo. With no ammo, it returns before clearing aimPos, and GetAim then clears isAiming and
	/// hides the marker.
	/// </summary>
	void TryShoot () {
		if (aimPos != Vector2.zero) {
			Zombie z = FindClosest (aimPos, null, 200);
			if (ammo <= 0) {
				Clerk.instance.NoAmmo (aimPos);
				ammo = 0;
				return;
			}
			if (z != null) {
				ammo --;
				Shoot (z);
			}
			aimTime = 0;
			isAiming = false;
			aimSprite.enabled = false;
			isShooting = false;
			aimPos = Vector2.zero;
		}
	}

	/// <summary>
	/// While the pointer is held, aimTime grows. Once aiming, the marker sits 123 units above the
	/// nearest zombie within 200 units. On release, any aim fires through TryShoot.
	/// </summary>
	void GetAim () {
		if (Input.GetMouseButton(0) || Input.touches.Length > 0) {
			aimTime += Time.deltaTime;
			// Mouse-only input has no touches, so the mouse position is used then.
			Vector2 clickPos = Camera.main.ScreenToWorldPoint(Input.touches.Length > 0 ? (Vector3)Input.touches[Input.touches.Length-1].position : Input.mousePosition);
			if (isAiming) {
				targetObject.position = clickPos;
				aimPos = targetObject.localPosition;
				Zombie z = FindClosest (aimPos, null, 200);
				if (z != null) {
					aimSprite.enabled = true;
					aimSprite.transform.localPosition = z.transform.localPosition + Vector3.up * 123;
				} else {
					aimSprite.enabled = false;
				}
			} else
				targetObject.position = clickPos;
		} else {
			aimTime = 0;
			if (isAiming) {
				TryShoot ();
				
				isAiming = false;
				aimSprite.enabled = false;
			}
		}
	}
	/// <summary>
	/// The first launch without the intro having been seen goes to the intro. Otherwise levelIndex
	/// moves to the next wave. From init or gameover it shows the tutorial, or, with tutorials off,
	/// restarts at level 1 (startLevel in test mode).
	/// </summary>
	public void StartGameTapped () {
		MusicManager.instance.ToogleGameMusic(1f);
		StartScreen.instance.Hide();
		GameOverScreen.instance.Hide();
		WaveOverScreen.instance.Hide();
		
		if (state == State.init && PlayerPrefs.GetInt ("hasSeenIntro") != 1) {
			state = State.intro;
			Clerk.instance.Intro();
			IntroScreen.instance.Show ();
			return;
		}
		levelIndex ++;
		
		if (state == State.gameover || state == State.init) {
			if (PlayerPrefs.GetInt ("tutorialsOFF") == 1) {
				levelIndex = 1;
				if (test)
					levelIndex = startLevel;
				StatsManager.instance.StartGame();
				state = State.dusk;
				ammo = 0;
				ammo = WeaponsManager.instance.GetAmmo();
				StartGame ();
				return;
			}
			state = State.tutorial;
			TutorialScreen.instance.Show ();
			return;
		}
		StartGame();
	}

	public void StartGameAfterIntro () {
		if (state != State.intro)
			return;
		PlayerPrefs.SetInt ("hasSeenIntro", 1);
		if (PlayerPrefs.GetInt ("tutorialsOFF") == 1) {
			levelIndex = 1;
			if (test)
					levelIndex = startLevel;
			StatsManager.instance.StartGame();
			state = State.dusk;
			ammo = 0;
			ammo = WeaponsManager.instance.GetAmmo();
			StartGame ();
		} else {
			state = State.tutorial;
			TutorialScreen.instance.Show ();
		}
	}

	/// <summary>
	/// The first call turns tutorials off even when the state is not tutorial, so later starts skip
	/// it.
	/// </summary>
	public void StartGameAfterTutorial () {
		if (PlayerPrefs.GetInt ("hasSeenTutorial") != 1) {
			PlayerPrefs.SetInt ("hasSeenTutorial", 1);
			PlayerPrefs.SetInt ("tutorialsOFF", 1);
		}
		if (state != State.tutorial)
			return;
		levelIndex = 1;
		if (test)
			levelIndex = startLevel;
		StatsManager.instance.StartGame();
		state = State.dusk;
		ammo = 0;
		ammo = WeaponsManager.instance.GetAmmo();
		StartGame ();
	}
	
	/// <summary>
	/// Replays the current levelIndex with a fresh ammo count-up.
	/// </summary>
	public void RetryTapped () {
		state = State.dusk;
		ammo = 0;
		ammo = WeaponsManager.instance.GetAmmo();
		StartGame();
	}
	
	/// <summary>
	/// Resets the state of one wave and starts the dusk animation, which sets running after 3 s.
	/// The wagons move out by the width: zombieWidth 5 gives 270 units each side.
	/// </summary>
	public void StartGame () {
		CancelInvoke ("AddZombies");
		Clerk.instance.Init();
		StatsManager.instance.StartLevel ();
		MusicManager.instance.ToogleGameMusic(1f);
		// hide menu
		StartScreen.instance.Hide();
		PayCheckScreen.instance.Hide();
		WaveOverScreen.instance.Hide();
		ShopScreen.instance.Hide();
		// Indexes past the end reuse the last level: levelIndex 12 with 10 levels uses levels[9].
		level = levels[Mathf.Min (levelIndex, levels.Length - 1)];

		for (int a = 0; a < leftWagons.Length; a ++) {
			leftWagons[a].Move (-70 - level.zombieWidth * 40);
			rightWagons[a].Move (70 + level.zombieWidth * 40);
		}
		cartSource.Play();
		nightLabel.SetActive (true);
		PoolManager.instance.HideAll();
		zombieGrid = new List<Zombie[]>();
		row = 0;
		noHope = false;
		speed = level.minSpeed;
		killCount = 0;
		isClosed = false;
		zombieList = new List<Zombie>();
		StopCoroutine ("StartGameAnim");
		StartCoroutine ("StartGameAnim");
		CleanerSript.instance.StopCleaning();
		StopCoroutine("ShowGameOver");
		StopCoroutine("ShowWaveOver");
		didHelp = false;
	}

	IEnumerator StartGameAnim () {
		
		TimeScript.instance.StartDusk(3);
		yield return new WaitForSeconds (3f);
		nightLabel.SetActive (false);
		state = State.running;
		elapsedTime = 0;
		// SpeedUp runs before the first AddZombies so interval is already set for the next spawn.
		SpeedUp();
		AddZombies ();
	}

	/// <summary>
	/// Finds the lowest y among standing, fully faded-in zombies and passes it to RollRack. Returns
	/// false when none qualify.
	/// </summary>
	public bool AddRollRack (bool isRight) {
		float minY = 10000;
		for (int a = 0; a < zombieList.Count; a ++) {
			Zombie z = zombieList[a];
			if (z.state == Zombie.State.idle || z.state == Zombie.State.attacking || z.state == Zombie.State.locked) {
				if (z.fadeInAlpha == 1)
					minY = Mathf.Min (z.currentPos.y, minY);
			}
		}
		if (minY < 10000) {
			RollRack.instance.Init (isRight, minY);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Reschedules itself every interval. While open, it spawns a row. Once closed, it spawns
	/// nothing, except one time (didHelp): if at most zombieWidth remain and no color has two
	/// clickable zombies, it spawns one zombie for each color present exactly once.
	/// </summary>
	void AddZombies () {
		if (zombieList.Count == 0 && row > 0) {
			// Shows a bonus when all zombies from earlier rows are gone.
			StatsManager.instance.ShowBonus(9, 10, 1);
		}
		// Rows alternate full and one short: zombieWidth 5 gives rows of 5, 4, 5 and so on.
		int num = level.zombieWidth - row % 2;
		Zombie[] grid = new Zombie[zombieMaxWidth];
		List<int> missingColors = new List<int>();
		if (isClosed) {
			num = 0;
			if (zombieList.Count <= level.zombieWidth && !didHelp) {
				int[] existingColors = new int[ColorManager.instance.darkColors.Length];
				int[] clickableColors = new int[ColorManager.instance.darkColors.Length];
				for (int a = 0; a < zombieList.Count; a ++) {
					existingColors[zombieList[a].colorIndex] ++;
					if (zombieList[a].isClickable)
						clickableColors[zombieList[a].colorIndex] ++;
				}
				for (int i = 0; i < clickableColors.Length; i ++) {
					if (clickableColors[i] >= 2) {
						row ++;
						// Adds an empty row so rows still line up with row, then retries later
						// because a pair already exists.
						zombieGrid.Add (grid);
						CancelInvoke ("AddZombies");
						Invoke ("AddZombies", interval);
						return;
					}
				}
				for (int a = 0; a < existingColors.Length; a ++) {
					if (existingColors[a] == 1)
						missingColors.Add (a);
				}
				num = missingColors.Count;
				if (num > 0) {
					didHelp = true;
				}
			}
		}
		for (int a = 0; a < num; a ++) {
			Transform zombieTransform = PoolManager.instance.Show(zombiePrefab);
			Zombie zombie = zombieTransform.GetComponent<Zombie>();
			// Centres the row. For num 5 the indexes are 2 to 6, with offsets -2 to 2 (x -160 to
			// 160). For num 4 the indexes are 2 to 5, with offsets -1.5 to 1.5 (x -120 to 120).
			int index = a + Mathf.CeilToInt((zombieMaxWidth - num) * .5f);
			float offset = 0.5f + index - zombieMaxWidth / 2;
			if (num % 2 == 1)
				offset -= 0.5f;
			// Becomes true when the same-column or diagonal zombie of the previous row is missing
			// or dead, for the first row, and for the two ends of a full-width row.
			bool attackOverride = false;
			int lastRow = row - 1;
			if (lastRow >= 0) {
				Zombie lastZombie;
				if (zombieGrid[lastRow].Length > index) {
					lastZombie = zombieGrid[lastRow][index];
					if (lastZombie != null && lastZombie.state == Zombie.State.dead)
						attackOverride = true;
					if (lastZombie == null)
						attackOverride = true;
				}
				// which side of the former row the neighbour sits on
				bool isRight = false;
				// Applies the same parity rule as FindBehind, so spawning and unlocking agree on
				// which diagonal links two rows.
				if (row % 2 == 0) {
					isRight = false;
					if (level.zombieWidth % 2 == 1)
						isRight = true;
				} else {
					isRight = true;
					if (level.zombieWidth % 2 == 1)
						isRight = false;
				}
				if (isRight) {
					if (index > 0) {
						lastZombie = zombieGrid[lastRow][index - 1];
						if (lastZombie != null && lastZombie.state == Zombie.State.dead)
							attackOverride = true;
						if (lastZombie == null)
							attackOverride = true;
					}
				} else {
					if (zombieGrid[lastRow].Length > index + 1) {
						lastZombie = zombieGrid[lastRow][index + 1];
						if (lastZombie != null && lastZombie.state == Zombie.State.dead)
							attackOverride = true;
						if (lastZombie == null)
							attackOverride = true;
					}
				}
				if (num == level.zombieWidth) {
					if (a == 0 || a == level.zombieWidth - 1)
						attackOverride = true;
				}
			} else {
				attackOverride = true;
			}
		
			float startX = 80;
			int colorIndex = Random.Range (0, level.colors);
			// In help mode, colors come from missingColors without repeats.
			if (missingColors.Count > 0) {
				int rand = Random.Range(0, missingColors.Count);
				colorIndex = missingColors[rand];
				missingColors.RemoveAt(rand);
			}
			
			int zombieType = Random.Range(0, level.zombieTypes);
			zombie.Init(zombieType, new Vector3 (startX * offset, 720, 720), index, row, attackOverride, colorIndex);
			grid[index] = zombie;
			zombieList.Add (zombie);
			// In help mode, stops once each missing color has one zombie.
			if (isClosed && missingColors.Count == 0)
				break;
		}
		// The row is added even when empty, so zombieGrid positions keep matching rowIndex.
		zombieGrid.Add (grid);
		row ++;
		// Cancels first so only one spawn is ever pending.
		CancelInvoke ("AddZombies");
		if (num > 0) {
			door1.Play ("OpenAndCloseDoor");
			door2.Play ("OpenAndCloseDoor");
		}
		Invoke ("AddZombies", interval);
	}

	public void RemoveShirt (Zombie zombie) {
		Transform t = PoolManager.instance.Show (shirtPrefab);
		t.position = zombie.transform.position;
		Shirt s = t.GetComponent<Shirt>();
		s.Init (zombie.colorIndex);
	}
	/// <summary>
	/// Example: minSpeed 1, halfway through (0.5), killSpeed 2 and 25 kills (0.5) gives speed 2,
	/// capped at maxSpeed, and a spawn every 2.5 s.
	/// </summary>
	void SpeedUp () {
		float elapsedRatio = Mathf.Min (1, elapsedTime / level.levelTime);
		float killRatio = level.killSpeed  * killCount / 100f;
		speed = Mathf.Min (level.maxSpeed, level.minSpeed + elapsedRatio + killRatio);
		interval = 5f / speed;
	}

	/// <summary>
	/// Counts the kill and lets the zombies behind become clickable. The zombie stays in
	/// zombieGrid.
	/// </summary>
	public void RemoveZombie (Zombie zombie) {
		killCount ++;
		UnlockBehind (zombie);
		zombieList.Remove (zombie);
		if (selectedList.Contains (zombie)) {
			zombie.Deselect();
			selectedList.Remove (zombie);
		}
	}

	public void UnlockBehind (Zombie zombie) {
		List<Zombie> lockList = FindBehind (zombie);
		for (int a = 0; a < lockList.Count; a ++) {
			if (lockList[a].state != Zombie.State.dead && lockList[a].state != Zombie.State.jumping)
				lockList[a].isClickable = true;
		}
	}

	/// <summary>
	/// Returns the zombie in the next row at the same index, plus one diagonal neighbour chosen by
	/// the parity of row and zombieWidth. Example with width 5: row 0 index 3 (offset -1) gives row
	/// 1 indexes 3 and 2 (offsets -0.5 and -1.5). It is empty for the last row.
	/// </summary>
	public List<Zombie> FindBehind (Zombie zombie) {
		Zombie next;
		List<Zombie> list = new List<Zombie>();
		if (zombieGrid.Count > zombie.rowIndex + 1) {
			if (zombie.index < zombieGrid[zombie.rowIndex+1].Length) {
				next = zombieGrid[zombie.rowIndex+1][zombie.index];
				if (next != null && !list.Contains (next)) {
					list.Add (next);
				}
			}
			bool isRight = false;
			if (zombie.rowIndex % 2 == 0) {
				isRight = false;
				if (level.zombieWidth % 2 == 1)
					isRight = true;
			} else {
				isRight = true;
				if (level.zombieWidth % 2 == 1)
					isRight = false;
			}
			if (isRight) {
				if (zombie.index > 0) {
					next = zombieGrid[zombie.rowIndex+1][zombie.index-1];
					if (next != null && !list.Contains (next)) {
						
						list.Add (next);
					}
				}
			} else {
				if (zombieGrid[zombie.rowIndex+1].Length > zombie.index + 1) {
					next = zombieGrid[zombie.rowIndex+1][zombie.index+1];
					if (next != null && !list.Contains (next)) {
						
						list.Add (next);
					}
				}
			}
		}
		return list;
	}

	/// <summary>
	/// Drops jumping zombies first. A single pick is only deselected. Two or more are removed 0.1 s
	/// apart, and more than two show a streak bonus.
	/// </summary>
	void ResetSelected () {
		CancelInvoke("ResetSelected");
		for (int a = selectedList.Count - 1; a >= 0; a --) {
			if (selectedList[a].state == Zombie.State.jumping)
				selectedList.RemoveAt(a);
		}
		if (selectedList.Count == 1) {
			selectedList[0].Deselect();
			selectedList = new List<Zombie>();
			previousZombie = null;
			return;
		}
		
		for (int a = 0; a < selectedList.Count; a ++) {
			selectedList[a].Remove(0.1f * a);
		}
		if (selectedList.Count > 2)
			StatsManager.instance.ShowStreakBonus(previousZombie.colorIndex, selectedList.Count);
		previousZombie = null;
		List<Zombie> removeList = selectedList;
		selectedList = new List<Zombie>();
		StartCoroutine ("RemoveSelected", removeList);
	}

	IEnumerator RemoveSelected (List<Zombie> removeList) {
		for (int a = 0; a < removeList.Count; a ++) {
			
			yield return new WaitForSeconds(0.1f);
		}
	}

	/// <summary>
	/// The first pick starts a streak. Picking an already-selected zombie cashes the streak in. A
	/// same-color pick extends it and restarts a 0.5 s cash-in timer, or cashes it in at once if
	/// any pick is close. A different color cashes the streak in and starts a new one.
	/// </summary>
	public void PickZombie (Zombie zombie) {
		if (state != State.running)
			return;
		previousZombie = selectedList.Count > 0 ? selectedList[0] : null;
		if (previousZombie == null) {
			zombie.Select ();
			previousZombie = zombie;
			selectedList.Add (zombie);
			StatsManager.instance.ShowPicked(zombie.colorIndex, selectedList.Count);
		} else if (selectedList.Contains(zombie)) {
			ResetSelected();
		} else if (zombie.colorIndex == previousZombie.colorIndex) {
			zombie.Select ();
			CancelInvoke ("ResetSelected");
			Invoke ("ResetSelected", 0.5f);
			selectedList.Add (zombie);
			StatsManager.instance.ShowPicked(zombie.colorIndex, selectedList.Count);
			for (int a = 0; a < selectedList.Count; a ++) {
				if (selectedList[a].isClose) {
					ResetSelected ();
					return;
				}
			} 
		} else {
			ResetSelected();
			previousZombie = zombie;
			selectedList.Add (zombie);
			StatsManager.instance.ShowPicked(zombie.colorIndex, selectedList.Count);
			zombie.Select();
		}
	}

	/// <summary>
	/// Stops a pending cash-in and forgets the streak's first zombie if it is this one.
	/// </summary>
	public void JumpAttack (Zombie zombie) {
		if (previousZombie == zombie)
			previousZombie = null;
		CancelInvoke ("ResetSelected");
	}
	
	/// <summary>
	/// Stops spawning, moves the remaining zombies to the Game layer and shows the wave-over screen
	/// about 3 s later.
	/// </summary>
	public void WaveOver () {
		CancelInvoke ("AddZombies");
		for (int a = 0; a < zombieGrid.Count; a ++) {
			for (int b = 0; b < zombieGrid[a].Length; b ++) {
				Zombie z = zombieGrid[a][b];
				if (z != null)
					zombieGrid[a][b].SetLayer ("Game");
			}
		}
		state = State.waveover;
		
		StatsManager.instance.LevelDone();
		StopCoroutine ("ShowWaveOver");
		StartCoroutine ("ShowWaveOver");
		CleanerSript.instance.StartCleaning();
	}

	IEnumerator ShowWaveOver () {
		MusicManager.instance.PauseGame();
		yield return new WaitForSeconds (1f);
		Clerk.instance.Done();
		yield return new WaitForSeconds (2f);
		WaveOverScreen.instance.Show ();
	}
	
	public void GameOver () {
		CancelInvoke ("AddZombies");
		state = State.gameover;
		CancelInvoke ("AddZombies");
		StopCoroutine ("ShowGameOver");
		StartCoroutine ("ShowGameOver");
		aimSprite.enabled = false;
	}

	/// <summary>
	/// Paces the ending: 1 s, dawn, 2 s, the game-over screen, 2 s, day, 2 s, then cleaning.
	/// </summary>
	IEnumerator ShowGameOver () {
		MusicManager.instance.EndGame();
		yield return new WaitForSeconds (1f);
		TimeScript.instance.StartDawn(4);
		yield return new WaitForSeconds (2f);
		GameOverScreen.instance.Show ();
		yield return new WaitForSeconds (2f);
		TimeScript.instance.StartDay(4);
		yield return new WaitForSeconds (2f);
		CleanerSript.instance.StartCleaning();
	}
}
