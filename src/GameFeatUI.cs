/*
 * Shows, hides and animates a button whose press opens the ad manager's wall ad.
 */
using UnityEngine;

public class GameFeatUI : MonoBehaviour {
    [SerializeField]
    GameObject GameFeatButton;

    [SerializeField]
    GameObject GameFeatButtonAnimStartPos;

	// Use this for initialization
	void Awake () {
	}

    public void DisableGameFeatButton()
    {
        GameFeatButton.SetActive(false);
    }

    public void ShowGameFeatButton()
    {
        GameFeatButton.SetActive(true);
        // iTween.MoveFrom slides the button from the start marker's position back to where it was
        // placed in the scene, over one second.
        iTween.MoveFrom(GameFeatButton, GameFeatButtonAnimStartPos.transform.position, 1.0f);
    }

    public void OnPressGameFeat()
    {
        SingletonMonoBehaviour<AdMgr>.Instance.ShowWallAd();
    }
}
