using UnityEngine;
using GoogleMobileAds;
using GoogleMobileAds.Api;

public class AdmobMgr : ManagerBase<AdmobMgr>
{
#if(RELEASE_ON)
    protected string adBannerID = "unused";
    protected string adInterstitialID = "unused";
#else
	protected string adBannerID = "unused";
    protected string adInterstitialID = "unused";
#endif

	static BannerView bannerView = null;
	static InterstitialAd interstitial = null;

	static bool isRequestBanner=false;
	static bool isRequestInterstitial=false;

	protected override void Start() {
		base.Start();
	}

	public void RequestBanner(string adID) {
		if(isRequestBanner){
			return;
		}
		isRequestBanner=true;
        string adUnitId = adBannerID = adID;

        // Create a smart banner at the bottom of the screen.
        if (bannerView != null) bannerView.Destroy();
		bannerView = new BannerView(adUnitId, AdSize.SmartBanner, AdPosition.Bottom);
        bannerView.AdLoaded += HandleAdLoaded;
        bannerView.AdFailedToLoad += HandleAdFailedToLoad;
        bannerView.AdOpened += HandleAdOpened;
        bannerView.AdClosing += HandleAdClosing;
        bannerView.AdClosed += HandleAdClosed;
        bannerView.AdLeftApplication += HandleAdLeftApplication;
		// Load a banner ad.
		bannerView.LoadAd(createAdRequest());
	}

	public void RequestInterstitial(string adID) {
		if(isRequestInterstitial){
			return;
		}
		isRequestInterstitial=true;
		string adUnitId = adInterstitialID= adID;

		// Create an interstitial.
		if (interstitial != null) interstitial.Destroy();
		interstitial = new InterstitialAd(adUnitId);
		interstitial.AdLoaded += HandleInterstitialLoaded;
		interstitial.AdFailedToLoad += HandleInterstitialFailedToLoad;
		interstitial.AdOpened += HandleInterstitialOpened;
		interstitial.AdClosing += HandleInterstitialClosing;
		interstitial.AdClosed += HandleInterstitialClosed;
		interstitial.AdLeftApplication += HandleInterstitialLeftApplication;

		// Load an interstitial ad.
		interstitial.LoadAd(createAdRequest());
	}

	private AdRequest createAdRequest() {
		return new AdRequest.Builder()
			.AddKeyword("game")
			.AddExtra("color_bg", "9B30FF")
			.Build();
	}

	public bool ShowInterstitial()
	{
		if (!isRequestInterstitial) {
			print("Interstitial is not Request yet.");
			return false;
		}

		if (interstitial.IsLoaded()) {
			interstitial.Show();
			return true;
		} else {
			print("Interstitial is not ready yet.");
			return false;
		}
	}

	public void ShowAdBanner()
	{
        bannerView.Show();
	}

    public void HideAdBanner()
    {
        bannerView.Hide();
    }


	public virtual void HandleAdLoaded(object sender, System.EventArgs args)
	{
		print("HandleAdLoaded event received.");

		ShowAdBanner();
	}

	public virtual void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		print("HandleFailedToReceiveAd event received with message: " + args.Message);
		isRequestBanner = false;
	}

	public virtual void HandleAdOpened(object sender, System.EventArgs args)
	{
		print("HandleAdOpened event received");
	}

	void HandleAdClosing(object sender, System.EventArgs args)
	{
		print("HandleAdClosing event received");
	}

	public virtual void HandleAdClosed(object sender, System.EventArgs args)
	{
		print("HandleAdClosed event received");
	}

	public virtual void HandleAdLeftApplication(object sender, System.EventArgs args)
	{
		print("HandleAdLeftApplication event received");
	}
	
	#region Interstitial callback handlers

	public virtual void HandleInterstitialLoaded(object sender, System.EventArgs args)
	{
		print("HandleInterstitialLoaded event received.");
	}
	
	public virtual void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		print("HandleInterstitialFailedToLoad event received with message: " + args.Message);
		isRequestInterstitial = false;
	}
	
	public virtual void HandleInterstitialOpened(object sender, System.EventArgs args)
	{
		print("HandleInterstitialOpened event received");
	}
	
	void HandleInterstitialClosing(object sender, System.EventArgs args)
	{
		print("HandleInterstitialClosing event received");
	}

	public virtual void HandleInterstitialClosed(object sender, System.EventArgs args)
	{
		print("HandleInterstitialClosed event received");
		isRequestInterstitial = false;
		RequestInterstitial(adInterstitialID);
	}

	public virtual void HandleInterstitialLeftApplication(object sender, System.EventArgs args)
	{
		print("HandleInterstitialLeftApplication event received");
	}

	#endregion
}
