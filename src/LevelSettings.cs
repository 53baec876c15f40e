/// <summary>
/// One night's settings, a row of MainScript.levels.
/// </summary>
[System.Serializable]
public class LevelSettings {
	public float levelTime;
	public int zombieWidth;
	public float minSpeed, maxSpeed, killSpeed;
	public int colors;
	public int zombieTypes;
}
