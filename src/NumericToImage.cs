/*
 * Shows a non-negative integer with one sprite per digit, digitSprites[0] holding the ones digit.
 * Each sprite name is the prefix followed by the digit character.
 */
using UnityEngine;

public class NumericToImage : MonoBehaviour
{
    [SerializeField]
    UISprite[] digitSprites;

    [SerializeField]
    bool ShowZeroDigits;

    [SerializeField]
    string spriteNamePrefix = "FCB_sprite_";

    public void SetNumber(int num)
    {
        // Clamps to what the sprites can show: with 3 sprites the range is 0 to 999, so 1234 shows
        // 999 and -5 shows 0.
        num = Mathf.Clamp(num, 0, (int)Mathf.Pow(10, digitSprites.Length) - 1);

        string numStr = num.ToString();

        for (int i = 0; i < digitSprites.Length; i++)
        {
            string currentDigitChar = string.Empty;
            // Digits are read from the right: for 42, i = 0 gives "2", i = 1 gives "4", and i = 2
            // has no digit.
            if (numStr.Length - 1 - i >= 0)
            {
                currentDigitChar = numStr.Substring(numStr.Length - 1 - i, 1);
            }

            if (currentDigitChar != string.Empty)
            {
                digitSprites[i].gameObject.SetActive(true);
                digitSprites[i].spriteName = spriteNamePrefix + currentDigitChar;
            }
            else if(!ShowZeroDigits)
            {
                digitSprites[i].gameObject.SetActive(false);
            }
            else 
            {
                 digitSprites[i].gameObject.SetActive(true);
                digitSprites[i].spriteName = spriteNamePrefix + "0";
            }
        }
    }
}
