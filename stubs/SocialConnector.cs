// Stand-in for the SocialConnector plug-in (the phone's share sheet) and for the 2D sprite
// asset's exSprite component. The share sheet is not here: what it would share is logged.
using UnityEngine;

public static class SocialConnector
{
    public static void Share(string text, string url, string textureUrl) =>
        Debug.Log("share: " + text + " | " + url + " | " + textureUrl);
}

public class exSprite : MonoBehaviour { }
