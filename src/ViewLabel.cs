/*
 * Builds a level badge from sprites: a background, an optional "can upgrade" layer above it, and
 * one digit sprite picked from Digits by level. Init fixes the digit sorting order and then
 * applies the level and the upgrade state.
 */
using UnityEngine;
using System.Collections.Generic;

public class ViewLabel : MonoBehaviour
{
    public List<Sprite> Digits = new List<Sprite>();

    public Sprite RegularBackSprite;
    public Sprite CanUpgradeBackSprite;

    public SpriteRenderer Background;
    public SpriteRenderer UpgradeBackground;
    public SpriteRenderer Digit11;
    public SpriteRenderer Digit21;
    public SpriteRenderer Digit22;

    public void Init(int level, bool canUpgrade)
    {
        // The digits sort at 9001, above the backgrounds at 8999 and 9000 set in SetCanUpgrade, so
        // they draw on top.
        Digit11.sortingOrder = 9001;
        Digit21.sortingOrder = 9001;
        Digit22.sortingOrder = 9001;

        SetLevel(level);
        SetCanUpgrade(canUpgrade);
    }

    public void SetLevel(int level)
    {
        // Only the single-slot renderer Digit11 is used. The two-slot renderers stay hidden for
        // every level.
        Digit21.gameObject.SetActive(false);
        Digit22.gameObject.SetActive(false);
        Digit11.gameObject.SetActive(true);
        FillDigit(Digit11, level);
    }

    public void SetCanUpgrade(bool canUpgrade)
    {        
        // Labels without a background skip the upgrade layer entirely.
        if (Background == null)
            return;

        Background.sprite = RegularBackSprite;
        Background.sortingOrder = 8999;

        UpgradeBackground.sprite = (canUpgrade) ? CanUpgradeBackSprite : null;
        UpgradeBackground.sortingOrder = 9000;

        // The upgrade layer is kept 35 units above the background, and its own x and z are left
        // unchanged.
        UpgradeBackground.transform.localPosition = new Vector3(
            UpgradeBackground.transform.localPosition.x,
            Background.transform.localPosition.y + 35.0f,
            UpgradeBackground.transform.localPosition.z);
    }

    void FillDigit(SpriteRenderer sr, int digit)
    {
        // Levels 1–21 index their own sprite, and any other level uses entry 22. Digits therefore
        // needs at least 23 entries.
        sr.sprite = digit >= 1 && digit <= 21 ? Digits[digit] : Digits[22];
    }
}
