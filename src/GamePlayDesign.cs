/*
 * Runs one level of play: it places the player at the chosen level's spawn point, turns on that
 * level's environment and level object, and counts objects tagged "enemy" every frame to trigger
 * completion. Look sensitivity and assisted aiming are read from PlayerPrefs at start and written
 * back from the pause screen and the aim toggle. Pause, fail and complete each hide the HUD, show
 * a panel and schedule an ad call with Invoke. Kill rewards go into PlayerPrefs gold, and the
 * level and enemy counts come from statics that MainMenu sets before this scene loads.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class GamePlayDesign : MonoBehaviour
{
    public GameObject LevelsToEnable;
    public GameObject Environments;
    public GameObject MousePad;
    public Slider slider;
    public GameObject PausePanel, LevelFailPanel, LevelCompletePanel;
    public GameObject[] HUD;
    public GameObject Knob;
    public GameObject Guns,player,PlayerTransformationPosition;
    public Text enemiesTargetText;
    public int enemiesTarget;

    public Text[] enemyKilledRewardText, RewardText;

    public GameObject AutoAim;

    public Button AutoAimButton;

    public Sprite[] AutomAim;



    /// <summary>
    /// Static, so it outlives the scene load; the "next" button sets it before loading the menu,
    /// and MainMenu.Start reads it to open the level map directly.
    /// </summary>
    public static bool isLevelComplete;
    /// <summary>
    /// Makes Update reach LevelComplete only once when the enemy count hits zero; the "continue"
    /// button clears it again.
    /// </summary>
    bool isLevelCompleteCalled;
    /// <summary>
    /// Gold already credited by a fail in this scene; LevelFail and LevelComplete subtract it so
    /// the same kills are not paid twice.
    /// </summary>
    int goldPaid;

    public static bool reward;


    void Awake()
    {
        // Exposes this component through the static instance field before anything else runs.
        instance = this;
        timer = 3;
        reward = false;
        isLevelCompleteCalled = false;
        // Spawn points are children in level order, so level 1 uses child 0; CurrentLevel must be
        // at least 1 and within the child count.
        player.transform.position = PlayerTransformationPosition.transform.GetChild(MainMenu.CurrentLevel - 1).position;
        
		// Starts at the count stored by MainMenu.TotalEnemies, but Update overwrites enemiesTarget
		// with the live count every frame.
		enemiesTarget = MainMenu.CurrentEnemies;
		enemiesTargetText.text = MainMenu.CurrentEnemies.ToString ();
        isLevelComplete = false;
    }


	// Use this for initialization
	void Start () 
	{
        slider.value = PlayerPrefs.GetFloat("sensitvity", 1f);

        // A stored autoaim of 0, also the default, means assisted targeting is on.
        AutoAim.GetComponent<vp_NGUICrosshair>().AssistedTargeting = PlayerPrefs.GetInt("autoaim", 0) == 0;


        // Sprite index 1 shows aim on and index 0 shows aim off.
        if (PlayerPrefs.GetInt("autoaim") == 0)
        {
            
            AutoAimButton.image.sprite = AutomAim[1];
        }
        else
        {
            AutoAimButton.image.sprite = AutomAim[0];
        }
        // Vertical sensitivity is half the horizontal, so a stored 1.0 gives 1.0 across and 0.5 up
        // and down.
        MousePad.GetComponent<vp_UITouchLook>().RotationSensitivity.x = PlayerPrefs.GetFloat("sensitvity", 1);
        MousePad.GetComponent<vp_UITouchLook>().RotationSensitivity.y = PlayerPrefs.GetFloat("sensitvity", 1) / 2;
		if (MainMenu.isMusic)
		{
			AudioListener.pause = false;
		} 
		else 
		{
			
			AudioListener.pause = true;
		}
        // Levels 1 to 5 use environment child 0, levels 6 to 10 child 1, and later levels child 2;
        // level 7, for example, turns on child 1.
        if (MainMenu.CurrentLevel <= 5)
        {
            Environments.transform.GetChild(0).gameObject.SetActive(true);
        }
        else if (MainMenu.CurrentLevel <= 10)
        {
            Environments.transform.GetChild(1).gameObject.SetActive(true);
        }
        else
        {
            Environments.transform.GetChild(2).gameObject.SetActive(true);
        }
		if(MainMenu.CurrentLevel>0)
			LevelsToEnable.transform.GetChild (MainMenu.CurrentLevel - 1).gameObject.SetActive (true);
        player.SetActive(true);
        
		// Time scale persists across scene loads, so this undoes a pause that stopped time before
		// a retry or reload.
		Time.timeScale = 1.0f;
		Knob.SetActive (true);
		HUD[1].SetActive(true);

        AdsManager.Instance.HideBanner();
		
	}
    public Text TimerText;
    public GameObject RewardPanel;
    float timer;
	// Update is called once per frame
	void Update () 
	{

        // Only active objects with the tag are found, so an enemy stops counting once it is
        // destroyed or deactivated.
        GameObject[]Enemies=GameObject.FindGameObjectsWithTag("enemy");
        int enemyCount = Enemies.Length;
        enemiesTargetText.text = Enemies.Length.ToString();
        print(enemyCount);
        enemiesTarget = enemyCount;
        // A level with no active tagged enemies completes on its first frame.
        if (enemyCount <= 0 && !isLevelCompleteCalled)
        {
            isLevelCompleteCalled = true;
            LevelComplete();
        }
		
	}

    /// <summary>
    /// Handles UI buttons by name; a name not listed here does nothing.
    /// </summary>
    public void Buttons(string BtnName)
    {

        if (BtnName == "retry")
        {
            // Reloading reruns Awake and Start and resets per-scene state such as goldPaid.
            Application.LoadLevel(Application.loadedLevel);
            AdsManager.Instance.HideBanner();


        }
        else if (BtnName == "home")
        {
            Application.LoadLevel("Splash");
           
            
            AdsManager.Instance.ShowBannerAtTopLeft();
        }
        else if (BtnName == "next")
        {
            isLevelComplete = true;
            Application.LoadLevel("MainMenu");
        }

        else if (BtnName == "autoaim")
        {
            // Flips the stored value between 0 and 1; a missing key reads as 0, so the first press
            // stores 1 and turns assisted aiming off.
            int AA = PlayerPrefs.GetInt("autoaim") == 0 ? 1 : 0;
            PlayerPrefs.SetInt("autoaim",AA );
            if (AA == 0)
            {
               
                AutoAimButton.image.sprite = AutomAim[1];
                
            }
            else
            {
                AutoAimButton.image.sprite = AutomAim[0];
            }

            AutoAim.GetComponent<vp_NGUICrosshair>().AssistedTargeting = PlayerPrefs.GetInt("autoaim", 0) == 0;
                
                
        }
        else if (BtnName == "close")
        {
            RewardPanel.SetActive(false);
        }
        else if (BtnName == "continue")
        {
			// Revives the player after a fail: re-enables the HUD script, fills the slider at
			// child 3 of the first HUD to its maximum, hides that HUD's child 1, and moves the
			// player to a spawn point.
			player.GetComponent<vp_NGUISimpleHUDMobile>().enabled=true;
            isLevelCompleteCalled = false;
            HUD[0].transform.GetChild(3).GetComponent<Slider>().value=HUD[0].transform.GetChild(3).GetComponent<Slider>().maxValue;
            HUD[0].SetActive(true);
            HUD[1].SetActive(true);
            HUD[0].transform.GetChild(1).gameObject.SetActive(false);
            LevelFailPanel.SetActive(false);
            player.GetComponent<vp_Respawner>().PickSpawnPoint();
            reward = false;

            // Swaps back to the reward button, so each further revive has to go through rewardFun
            // again.
            rewardButton.SetActive(true);
            contButton.SetActive(false);

            AdsManager.Instance.HideBanner();
        }
        else if (BtnName == "kung")
        {
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.fightgame&hl=en");
        }
       
    }
    public GameObject contButton,rewardButton;
    /// <summary>
    /// Swaps the reward button for the continue button, which makes the revive in
    /// Buttons("continue") reachable.
    /// </summary>
    public void rewardFun()
    {
        rewardButton.SetActive(false);
        contButton.SetActive(true);
       
    }
    public void StopTime()
    {
        Time.timeScale = 0;
    }
    public void Pause()
    {
        
        // Invoke runs on scaled time, so the ad call at 0.5 s fires before StopTime freezes the
        // game at 1 s.
        if (!PausePanel.activeSelf)
        {
            
            HUD[0].SetActive(false);
            HUD[1].SetActive(false);
            PausePanel.SetActive(true);

            Invoke("PauseAd", .5f);
            Invoke("StopTime", 1f);

           
        }
    }

    public void Resume()
    {
        // Cancelling both pending calls keeps StopTime from freezing the game after a quick
        // resume.
        CancelInvoke("PauseAd");
        CancelInvoke("StopTime");

          HUD [0].SetActive (true);
          HUD [1].SetActive (true);
          Time.timeScale = 1f;

          // Saving first means the sensitivity applied here matches what the next scene reads.
          PlayerPrefs.SetFloat("sensitvity",slider.value);
        MousePad.GetComponent<vp_UITouchLook>().RotationSensitivity.x = PlayerPrefs.GetFloat("sensitvity");
        MousePad.GetComponent<vp_UITouchLook>().RotationSensitivity.y = PlayerPrefs.GetFloat("sensitvity")/2;
        PausePanel.SetActive(false);
        
        AdsManager.Instance.HideBanner();
        
        

    }
    

    public void LevelFail()
    {
        if (!LevelFailPanel.activeSelf)
        {
            
            HUD[0].SetActive(false);
            HUD[1].SetActive(false);

           

			// Each enemy killed is worth 10 gold; 8 enemies with 3 left gives 50 gold.
			int coins = (MainMenu.CurrentEnemies - enemiesTarget) * 10;

            // F0 prints the kill count without decimals.
            enemyKilledRewardText[0].text = (MainMenu.CurrentEnemies - enemiesTarget).ToString("F0");
            RewardText[0].text = coins.ToString();
			// Gold already paid at an earlier fail in this level is taken off, so each kill pays once.
			PlayerPrefs.SetInt ("gold", PlayerPrefs.GetInt ("gold") + coins - goldPaid);
			goldPaid = coins;
            LevelFailPanel.SetActive(true);

            Invoke("FailAd", 1.5f);

        }
    }

    public void LevelComplete()
    {
        if (!LevelCompletePanel.activeSelf)
        {
            
            HUD[0].SetActive(false);
            HUD[1].SetActive(false);

            // Stores the current level as "levels" when it is not below the stored value; MainMenu
            // unlocks map buttons 0 through that number, so finishing level 3 unlocks button 3,
            // the fourth level.
            if (PlayerPrefs.GetInt("levels") <= MainMenu.CurrentLevel)
            {
                PlayerPrefs.SetInt("levels", MainMenu.CurrentLevel);
            }

			int coins = (MainMenu.CurrentEnemies - enemiesTarget) * 10;

            enemyKilledRewardText[1].text = (MainMenu.CurrentEnemies - enemiesTarget).ToString("F0");
            RewardText[1].text = coins.ToString();

			// A fail that paid 50 for 5 kills, followed by clearing all 8 enemies, pays 80 − 50 =
			// 30 more here.
			PlayerPrefs.SetInt ("gold", PlayerPrefs.GetInt ("gold") + coins - goldPaid);

            LevelCompletePanel.SetActive(true);
          
           
            Invoke("CompleteAd", 1.5f);



        }

    }

    /// <summary>
    /// Targets of the delayed Invoke calls; each requests an interstitial through AdsManager and
    /// then moves the banner to the top left.
    /// </summary>
    public void CompleteAd()
    {
        AdsManager.Instance.CompleteAd_Unity_Admob_Applovin_StartAppIntertitial();
        AdsManager.Instance.ShowBannerAtTopLeft();
    }
    public void FailAd()
    {
        AdsManager.Instance.FailAd_Heyzapp_Admob_Unity_Applovin_Startapp();
        AdsManager.Instance.ShowBannerAtTopLeft();
    }
    public void PauseAd()
    {
        AdsManager.Instance.PauseAd_Unity_Heyzapp_admob_applovin_Startapp();
        AdsManager.Instance.ShowBannerAtTopLeft();
    }

    public static GamePlayDesign instance;
}
