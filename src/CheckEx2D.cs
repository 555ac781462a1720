/*
 * Each frame, gathers every active exSprite in the scene and loops over the result.
 */
using UnityEngine;

public class CheckEx2D : MonoBehaviour
{

    public System.Collections.Generic.List<exSprite> exSpriteList;

    void Update()
    {
        exSprite[] exSpriteAr = GameObject.FindObjectsOfType<exSprite>();
        foreach (exSprite ex in exSpriteAr)
        {
        }
    }
}
