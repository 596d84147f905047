/*
 * Drives the menu scene: it restores gold, unlocked levels, auto-aim and music settings from
 * PlayerPrefs, and routes the top-level buttons through TopPanel by name to switch panels, move
 * the banner and load the next scene. The statics CurrentLevel and CurrentEnemies are set by
 * levelSelection and TotalEnemies and read by GamePlayDesign after the scene loads, so both must
 * be set before play starts. GamePlayDesign.isLevelComplete is read in Start to reopen the level
 * map after a finished level.
 */
using UnityEngine;
using UnityEngine.UI;
using AppLovin;
using UnityEngine.Advertisements;

public class MainMenu : MonoBehaviour
{
    public GameObject newGamPanel, LevelPanel, QuitPanel;
    /// <summary>
    /// Static so they survive the scene load; CurrentLevel counts from 1 and indexes children as
    /// CurrentLevel - 1 here and in GamePlayDesign.
    /// </summary>
    public static int CurrentLevel, CurrentMode, CurrentEnemies;
    public GameObject MapPanel, shopPanel, SettingPanel,loadingPanel;

    public GameObject[] music;
    public Sprite[] musicoN, musicoFF;
    /// <summary>
    /// Mirrors the "music" key, where 0 means on; GamePlayDesign reads it to pause or unpause the
    /// AudioListener.
    /// </summary>
    public static bool isMusic;

    public Sprite[] AutomAim;

    public Button AutoAimButton;
    public Slider sensitivity;
    public Text GoldText;
	public Color green;
    void Start()
    {
        // Buttons 0 through the stored "levels" value become clickable, so with no key only button
        // 0 unlocks and a stored 4 unlocks five; the map needs at least that many children plus
        // one.
        for (int i = 0; i <= PlayerPrefs.GetInt("levels"); i++)
        {
            MapPanel.transform.GetChild(0).GetChild(i).GetComponent<Button>().interactable = true;
        }
        GoldText.text = PlayerPrefs.GetInt("gold").ToString();

        


        if (PlayerPrefs.GetInt("autoaim") == 0)
        {
            AutoAimButton.image.sprite = AutomAim[1];
        }
        else
        {
            AutoAimButton.image.sprite = AutomAim[0];
        }
        
        Time.timeScale = 1;
        sensitivity.value = PlayerPrefs.GetFloat("sensitvity", 1f);
       

        // Resets the selection on each menu load, so levelSelection first whitens button 0.
        CurrentLevel = 1;

        // A missing "music" key reads as 0, so music is on by default.
        if (PlayerPrefs.GetInt("music") == 0)
        {
            
            music[0].GetComponent<Image>().sprite = musicoN[0];
            music[1].GetComponent<Image>().sprite = musicoN[1];
            AudioListener.pause = false;
            isMusic = true;
              
        }
        else
        {
            
            music[0].GetComponent<Image>().sprite = musicoFF[0];
            music[1].GetComponent<Image>().sprite = musicoFF[1];
            AudioListener.pause = true;
            isMusic = false;
            
        }
       
		AdsManager.Instance.ShowBannerAtTop();
        // After "next" in gameplay, the start panel is skipped and the level map opens.
        if (GamePlayDesign.isLevelComplete)
        {
            newGamPanel.SetActive(false);
            LevelPanel.SetActive(true);
            shopPanel.SetActive(false);
            MapPanel.SetActive(true);

			AdsManager.Instance.ShowBannerAtTopRight();
        }
    }
    public void Home_Delay()
    {
        // Loads the scene after this one in the build order.
        Application.LoadLevel(Application.loadedLevel + 1);
    }
    public void TopPanel(string BtnName)
    {
        // Plays the click sound from child 1 of the object named "AudioSource" before handling any
        // button.
        GameObject.Find("AudioSource").transform.GetChild(1).GetComponent<AudioSource>().Play();
        if (BtnName == "map")
        {
            MapPanel.SetActive(true);
            shopPanel.SetActive(false);
            SettingPanel.SetActive(false);
			AdsManager.Instance.ShowBannerAtTopRight();
        }
        else if (BtnName == "shop")
        {
            MapPanel.SetActive(false);
            shopPanel.SetActive(true);
            SettingPanel.SetActive(false);
			AdsManager.Instance.ShowBannerAtTop();
        }
        else if (BtnName == "setting")
        {
            newGamPanel.SetActive(false);
            SettingPanel.SetActive(true);
		AdsManager.Instance.ShowBannerAtTopRight();

        }
        else if (BtnName == "play")
        {
           
            // The first press shows the map; a press while the map is open loads the next scene.
            if (!MapPanel.activeSelf)
            {
                MapPanel.SetActive(true);
                shopPanel.SetActive(false);
                SettingPanel.SetActive(false);
                AdsManager.Instance.ShowBannerAtTopLeft();
               
                
            }
            else
            {
                loadingPanel.SetActive(true);
                Application.LoadLevel(Application.loadedLevel + 1);
               
               
            }
        }
        else if (BtnName == "GetSetGo")
        {
			loadingPanel.SetActive(true);
			// The loading panel shows for 3 s before Home_Delay loads the next scene, and an
			// interstitial is requested meanwhile.
			Invoke("Home_Delay",3f);
            AdsManager.Instance.ShowBannerAtTopLeft();
            AdsManager.Instance.ShowInterstitial();
        }
        else if (BtnName == "MainMenuPlay")
        {
            newGamPanel.SetActive(false);
            LevelPanel.SetActive(true);
            MapPanel.SetActive(true);
            AdsManager.Instance.ShowBannerAtTopRight();

        }
        else if (BtnName == "back")
        {
            // Back closes the first open panel in this order: map, start, settings, shop, quit;
            // from the start panel it opens the quit panel.
            if (MapPanel.activeSelf)
            {
                LevelPanel.SetActive(false);
                MapPanel.SetActive(false);
                newGamPanel.SetActive(true);
                AdsManager.Instance.ShowBannerAtTop();
               
            }
            else if (newGamPanel.activeSelf)
            {

                newGamPanel.SetActive(false);
                QuitPanel.SetActive(true);
                AdsManager.Instance.ShowBannerAtTopLeft();
               
                AdsManager.Instance.ShowAppLovin();
			}
            else if (SettingPanel.activeSelf)
            {
                newGamPanel.SetActive(true);
                SettingPanel.SetActive(false);
                AdsManager.Instance.ShowBannerAtTop();
            }

             else if (shopPanel.activeSelf)
            {

                MapPanel.SetActive(true);
                shopPanel.SetActive(false);
                AdsManager.Instance.ShowBannerAtTopRight();

                AdsManager.Instance.ShowAppLovin();
            }
            else if(QuitPanel.activeSelf)
            {
                QuitPanel.SetActive(false);
                newGamPanel.SetActive(true);
                AdsManager.Instance.ShowBannerAtTop();
            }
        }
        else if (BtnName == "music")
        {
            // Stores 0 for on and 1 for off, matching the check in Start.
            isMusic = !isMusic;
            if (isMusic)
            {
                
                
                
                music[0].GetComponent<Image>().sprite = musicoN[0];
                music[1].GetComponent<Image>().sprite =musicoN[1];
                PlayerPrefs.SetInt("music", 0);
                AudioListener.pause = false;
            }
            else
            {
                
                music[0].GetComponent<Image>().sprite = musicoFF[0];
                music[1].GetComponent<Image>().sprite = musicoFF[1];
                PlayerPrefs.SetInt("music", 1);
                AudioListener.pause = true;
            }
        }
        else if (BtnName == "rateus")
        {
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.shootergame");
        }
        else if (BtnName == "kung")
        {
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.fightgame&hl=en");
        }
        else if (BtnName == "autoaim")
        {
            // Only the button sprite changes here, because assisted targeting is applied when the
            // gameplay scene starts.
            int AA = PlayerPrefs.GetInt("autoaim") == 0 ? 1 : 0;
            PlayerPrefs.SetInt("autoaim", AA);
            if (AA == 0)
            {

                AutoAimButton.image.sprite = AutomAim[1];

            }
            else
            {
                AutoAimButton.image.sprite = AutomAim[0];
            }


        }
        else if (BtnName == "SB")
        {
            newGamPanel.SetActive(true);
            SettingPanel.SetActive(false);
            AdsManager.Instance.ShowBannerAtTop();
        }
        else if (BtnName == "quit")
        {
            Application.Quit();
            print("qui");
        
        }
    }
    /// <summary>
    /// Sets the enemy count that GamePlayDesign shows and uses as the base for kill rewards.
    /// </summary>
    public void TotalEnemies(int totalEnemies)
    {

	
        CurrentEnemies = totalEnemies;
    }
    public void levelSelection(int levelNum)
    {
		// Whitens the previous selection before marking the new one green; going from level 1 to 4
		// whitens button 0 and greens button 3. levelNum must be 1 or more.
		MapPanel.transform.GetChild (0).GetChild (CurrentLevel - 1).GetComponent<Image> ().color = Color.white;
        CurrentLevel = levelNum;
		MapPanel.transform.GetChild(0).GetChild(CurrentLevel-1).GetComponent<Image>().color = green;
        print(CurrentLevel);

    }

    public void GoldUpdate()
    {
        GoldText.text = PlayerPrefs.GetInt("gold").ToString();
    }

    public void sensitvityValueChanged()
    {
        
                // Stored at once, so GamePlayDesign picks it up when its scene starts.
                PlayerPrefs.SetFloat("sensitvity", sensitivity.value);
        print("tester: "+ sensitivity.value);
    }
}
