/*
 * Coordinates the big map, mini-map and map objects, and runs extra work each frame. That work is
 * an interstitial ad timer, replacement of text across all UI Text components, and exit through
 * the ad SDK manager on Escape. Start subscribes to mini-map clicks and pause-panel activity,
 * shows the mini-map with the big map hidden, and schedules a banner after 15 seconds. Opening the
 * big map also schedules an interstitial 0.3 seconds later. isDeath is a flag that
 * ControllerHouse.SetBtnPosLeave2 reads and clears.
 */
using UnityEngine;
using UnityEngine.UI;
public class MapsControl : MonoBehaviour
{
	[HideInInspector]
	public GameMaps.BigMapControl BigMap;
	[HideInInspector]
	public MiniMapControl MiniMap;
	[HideInInspector]
	public GameMaps.MapObjectsControl MapObjects;
	private float timer=0f;
	
	public bool isDeath;
	public static MapsControl instance;
	
	void Start()
	{
		// instance is set in Start, not Awake, so any reader that runs earlier sees null.
		instance = this;
		UIGamePanel.I.ClickButtonMiniMap +=OnClickMiniMap;
		UIPausePanel.I.Activity += OnActivityPausePanel;
		HideMap();
		ShowMiniMap();
		Invoke("ShowBanner",15f);

	}
	public void ShowBanner()
	{
		YcoolSDKManager._instance.banner.ShowChannelAds();
	}
	/// <summary>
	/// Time.deltaTime is scaled, so time at timeScale 0 doesn't count. When the total reaches 300
	/// seconds an ad is shown and the timer resets to zero.
	/// </summary>
	private void UpdateShowInterstitalAd()
	{

		timer += Time.deltaTime;

		if( timer >= 300)
		{
			Debug.Log("555555555");
			ShowInterstitialAd2();
			timer =0f;
		}

	}
	public void ShowInterstitialAd2()
	{
		YcoolSDKManager._instance.fiveInterstitial.ShowChannelAds();
	}

	private void OnClickMiniMap()
	{
		ShowMap();
		HideMiniMap();
	}
	public void ShowInterstitialAd1()
	{
		Debug.Log("MapsControl 1111");
		// Invoke finds the method by its name string, so renaming ShowInterstitialAdOne would stop
		// this call from finding it.
		Invoke ("ShowInterstitialAdOne", 0.3f);
	}
	private void OnActivityPausePanel(int id, bool status)
	{
		// Only the closing event matters. When the pause panel deactivates, the big map is hidden
		// and the mini-map is shown again.
		if(status)return;
		
		HideMap();
		ShowMiniMap();
	}
	public void HideMap()
	{
		BigMap.Show( false );
		// MapObjects is switched off only when the mini-map is also not enabled; HideMiniMap does
		// the same check against the big map.
		if(!MiniMap.enabled)MapObjects.Active(false);
	}
	public void HideMiniMap()
	{
		MiniMap.Show( false );
		if(!BigMap.enabled)MapObjects.Active(false);
	}
	public void ShowMap()
	{
		ShowInterstitialAd1 ();
		BigMap.Show( true );
		if(!MapObjects.enabled)MapObjects.Active(true);
	}

	void Update()
	{
		// Both translation passes call FindObjectsOfType on every frame, scanning every Text each
		// time.
		UpdateShowInterstitalAd ();
		TranslateLabels ();
		TranslateItemNames ();
		OnExitGame (); 
        
       

    }
    private void OnExitGame()
    {
        // In Unity, the Android back button also reports as KeyCode.Escape.
        if(Input.GetKeyDown(KeyCode.Escape))
        {
			YcoolSDKManager._instance.OnExit();
        }
    }
	void DebugAllGOname()
	{
		Image[] img = FindObjectsOfType (typeof(Image)) as Image[];

		for (int i = 0; i < img.Length; i++) {
				Debug.Log("Image:" + img[i].gameObject.name);
		}

	}



	private void TranslateItemNames()
	{
		// Each check reads the current text, so a later check can overwrite an earlier
		// replacement. The short car names need an exact match, so "Alfa Town Sport" skips the
		// "Alfa Town" check and is caught by its own Contains check.
		Text[] _texts = FindObjectsOfType (typeof(Text)) as Text[];
		
		for (int i = 0; i < _texts.Length; i++) {
			if(_texts[i].text.Contains("Glock"))
			{
				_texts[i].text = "格洛克";
			}
			if(_texts[i].text.Contains("m4"))
			{
				_texts[i].text = "卡宾枪";
			}
			if(_texts[i].text.Contains("Shotgun"))
			{
				_texts[i].text = "猎豹散弹枪";
			}
			if(_texts[i].text.Contains("Carabin"))
			{
				_texts[i].text = "深渊狙击枪";
			}
			if(_texts[i].text.Contains("Repaint Car"))
			{
				_texts[i].text = "修复载具";
			}
			if(_texts[i].text=="Alfa Town")
			{
				_texts[i].text = "奇瑞";
			}
			if(_texts[i].text=="Green Sun")
			{
				_texts[i].text = "本田";
			}
			if(_texts[i].text=="Family Part")
			{
				_texts[i].text = "大众";
			}
			if(_texts[i].text=="Solo")
			{
				_texts[i].text = "佐罗";
			}
			if(_texts[i].text=="Big Jim")
			{
				_texts[i].text = "吉普";
			}
			if(_texts[i].text=="Motor X")
			{
				_texts[i].text = "魔托"; 
			}
			if(_texts[i].text=="Storm Rider")
			{
				_texts[i].text = "暴风雷电";
			}
			if(_texts[i].text=="Blues")
			{
				_texts[i].text = "布鲁斯";
			}
			if(_texts[i].text.Contains("Alfa Town Sport"))
			{
				_texts[i].text = "捷豹";
			}
			if(_texts[i].text.Contains("Discharge"))
			{
				_texts[i].text = "迈凯伦";
			}
			if(_texts[i].text.Contains("Melon S"))
			{
				_texts[i].text = "雷克萨斯";
			}
			if(_texts[i].text.Contains("Dominator"))
			{
				_texts[i].text = "威兹曼";
			}
			if(_texts[i].text.Contains("Police"))
			{
				_texts[i].text="警察";
			}
		}
	}
	private void TranslateLabels()
	{
		// Contains matches anywhere in the text, and each check sees what earlier checks wrote, so
		// for English text the first matching pattern in this order decides. For example, "NO
		// ACTIVE TASKS" is replaced by its own check before the shorter "TASKS" and "NO" checks
		// run.
		Text[] _texts = FindObjectsOfType (typeof(Text)) as Text[];

		for (int i = 0; i < _texts.Length; i++) {
						if (_texts [i].text.Contains ("MUSIC")) {
				
								_texts [i].text= "声音";

						} 

						if (_texts [i].text.Contains ("SOUND")) {
				
								_texts [i].text= "音效";
						}

						if (_texts [i].text.Contains ("RELOAD")) {
				
								_texts [i].text= "重新开始";
			
						}

						if (_texts [i].text.Contains ("SKIP")) {
				
								_texts [i].text="跳过";
			
						}

						if (_texts [i].text.Contains ("NO ACTIVE TASKS")) {
								
								_texts [i].text="没有任务";
							
						}

						if (_texts [i].text.Contains ("MAP")) {
							
								_texts [i].text="地图";
							
						}

						if (_texts [i].text.Contains ("TASKS")) {
								
								_texts [i].text="任务";
							
						}
						if (_texts [i].text.Contains ("SETTINGS")) {
								
								_texts [i].text="设置";
							
						}

						if (_texts [i].text.Contains ("PLAYER")) {
								
								_texts [i].text="玩家";
							
						}

						if (_texts [i].text.Contains ("CHECKPOINT")) {
								
								_texts [i].text="检查点";
							
						}

						if (_texts [i].text.Contains ("HOSPITAL")) {
								
								_texts [i].text="医院";
							
						}

						if (_texts [i].text.Contains ("House")) {
								
								_texts [i].text="安全屋";
							
						}

						if (_texts [i].text.Contains ("WEAPONRY")) {
								
								_texts [i].text="武器商店";
							
						}

						if (_texts [i].text.Contains ("PAY & SPRAY")) {
								
								_texts [i].text="零件商店";
							
						}
						if (_texts [i].text == "Z") {
							
							_texts [i].text="设置";
							
						}

						if (_texts [i].text.Contains ("DO YOU WANT TO RESTART THE GAME?")) {
							
							_texts [i].text="是否要重置游戏?";
							
						}

						if (_texts [i].text.Contains ("YES")) {
							
							_texts [i].text="是";
							
						}

						if (_texts [i].text.Contains ("NO")) {
							
							_texts [i].text="否";
							
						}

						if (_texts [i].text.Contains ("GIFTS")) {
							
							_texts [i].text="奖励";
							
						}

						if (_texts [i].text.Contains ("NO ACTIVE TASKS")) {
							
							_texts [i].text="没有领取的任务";
							
						}

						if (_texts [i].text.Contains ("RELOAD")) {
							
							_texts [i].text="重置进度";
							
						}

						if (_texts [i].text.Contains ("SKIP")) {
							
							_texts [i].text="跳过任务";
							
						}

						if (_texts [i].text.Contains ("Pause game")) {
							
							_texts [i].text="暂停游戏";
							
						}
						
						if (_texts [i].text.Contains ("Continue")) {
							
							_texts [i].text="继续游戏";
							
						}

						if (_texts [i].text.Contains ("CLOSE")) {
							
							_texts [i].text="关闭";
							
						}

						if (_texts [i].text.Contains ("CANCEL")) {
							
							_texts [i].text="否";
							
						}

						if (_texts [i].text.Contains ("OK")) {
							
							_texts [i].text="是";
							
						}


						if (_texts [i].text.Contains ("MISSION FAILED")) {
							
							_texts [i].text="任务失败";
							
						}
						
						if (_texts [i].text.Contains ("MISSION COMPLETE")) {
							
							_texts [i].text="任务成功";
							
						}

						if (_texts [i].text.Contains ("Mission not available")) {
							
							_texts [i].text="任务准备中";
							
						}

						if (_texts [i].text.Contains ("ACCEPT")) {
							
							_texts [i].text="接受";
							
						}

						if (_texts [i].text.Contains ("99999")) {
							
							_texts [i].text="579";
							
						}

						if (_texts [i].text.Contains ("10000")) {
							
							_texts [i].text="24";
							
						}

				}

	


	}

	public void ShowMiniMap()
	{
		MiniMap.Show( true );
		if(!MapObjects.enabled)MapObjects.Active(true);
	}

	/// <summary>
	/// These bool overloads just choose between the show and hide variants.
	/// </summary>
	public void ShowMap(bool state)
	{
		if(state)ShowMap();
		else HideMap();
	}
	public void ShowMiniMap(bool state)
	{
		if(state)ShowMiniMap();
		else HideMiniMap();
	}
	public void ShowInterstitialAdOne()
	{
		YcoolSDKManager._instance.oneInterstitial.ShowChannelAds();
	}

}
