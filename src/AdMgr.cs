using UnityEngine;
using System.Collections;
using GoogleMobileAds;
using GoogleMobileAds.Api;

public class AdMgr : ManagerBase<AdMgr>
{
#if(RELEASE_ON)
	private const string adBannerID = "";
    private const string adInterstitialID = "YOUR_ADMOB_INTERSTITIAL_UNIT_ID";
    private const string GameFeatAdID = "YOUR_GAMEFEAT_MEDIA_ID";
#else
	private const string adBannerID = "";
    private const string adInterstitialID = "YOUR_ADMOB_INTERSTITIAL_UNIT_ID";
    private const string GameFeatAdID = "YOUR_GAMEFEAT_MEDIA_ID";
#endif

    private static SettingFromWebMgrBase<SettingFromWebMgr>.LoadCompCallBack ck;

    private static int PlayCount = 2;
    private static float NextShowInterstitialTime = 240f;

    private const int showIntervalNum = 4;
    private const int showFirstCnt = 2;

    private const int showIntervalSec = 180;

    protected override void Start()
    {
        base.Start();

        SingletonMonoBehaviour<SettingFromWebMgr>.Instance.GetInt(delegate(int num)
        {
            if (num == 1)
            {
				SingletonMonoBehaviour<AdmobMgr>.Instance.RequestInterstitial(adInterstitialID);
				SingletonMonoBehaviour<GameFeatMgr>.Instance.InitializeAd(GameFeatAdID);
            }
        });
    }

    protected override void InitTitle()
    {
        base.InitTitle();

        CheckAndShowGameFeatButton(SingletonMonoBehaviour<GUIManager>.Instance.GetPanel<TitlePanel>().gameFeatUI);
    }

    protected override void InitResult()
    {
        base.InitResult();

        if (checkShowInterstitial())
        {
            StartCoroutine(LazyOpenInterstitial());
        }

        CheckAndShowGameFeatButton(SingletonMonoBehaviour<GUIManager>.Instance.GetPanel<ResultPanel>().gameFeatUI);
    }

    IEnumerator LazyOpenInterstitial()
    {
        SingletonMonoBehaviour<GUIManager>.Instance.GetPanel<ResultPanel>().LockButtonLazyTime();

        yield return new WaitForSeconds(ResultPanel.LazyOpenTime);
        SingletonMonoBehaviour<AdmobMgr>.Instance.ShowInterstitial();
    }

    private bool checkShowInterstitial()
    {
        PlayCount++;

        if (PlayCount % showIntervalNum == 0 || Time.time >= NextShowInterstitialTime)
        {
            NextShowInterstitialTime = Time.time + showIntervalSec;
            return true;
        }
        return false;
    }

    private void CheckAndShowGameFeatButton(GameFeatUI gamefeatUI)
    {
        gamefeatUI.DisableGameFeatButton();

        SingletonMonoBehaviour<SettingFromWebMgr>.Instance.GetInt(delegate(int num)
        {
            if (num == 1)
            {
                gamefeatUI.ShowGameFeatButton();
            }
        });
    }


    public void ShowWallAd()
    {
		SingletonMonoBehaviour<GameFeatMgr>.Instance.ShowOfferWall();
    }
}
