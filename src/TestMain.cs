/*
 * Test harness for the ranking calls. Start publishes the two serialized Text fields through
 * static properties. Update submits a test score on joystick button 3 and requests ranks 1 to 100
 * on button 2, both through managers created lazily, and writes a marker into the second label.
 */
using UnityEngine;
using UnityEngine.UI;

public class TestMain : MonoBehaviour
{
	[SerializeField] Text txtt = null;
	[SerializeField] Text txtt2 = null;
	static private Text txt = null;
	static private Text txt2 = null;

	public static Text Txt { get { return txt; } }
	public static Text Txt2 { get { return txt2; } }

	private AchievementManager am;
	private RankingManager rm;

	private AchievementManager Am {
		get {
			if (am == null) {
				am = new AchievementManager();
			}
			return am;
		}
	}
	private RankingManager Rm {
		get {
			if (rm == null) {
				rm = new RankingManager();
			}
			return rm;
		}
	}

	private void Awake()
	{

	}

	// Start is called before the first frame update
	void Start()
    {
		// The static copies are set only in Start, so Txt and Txt2 are null for any code that
		// reads them earlier.
		txt = txtt;
		txt2 = txtt2;
	}

	// Update is called once per frame
	void Update()
	{
		if(Input.GetKeyDown(KeyCode.JoystickButton3))
		{
			Rm.SetScore(RankingType.Easy_Stage1, 123);
			Txt2.text = "Click";
			Debug.Log("Long[" + long.MinValue.ToString() + ":" + long.MaxValue.ToString());
		}
		if (Input.GetKeyDown(KeyCode.JoystickButton2))
		{
			Rm.GetRangeOfRanks(RankingType.Easy_Total, 1, 100);
			Txt2.text = "Click2";
			Debug.Log("=======================================");
		}
	}
}
