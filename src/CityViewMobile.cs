/*
 * The city map of the phone build (the scene's CityView_v2): a sprite renderer on each skin material's
 * object, showing the material's sprite from the city map bundle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CityViewMobile : CityView_v2
{
    private readonly List<Sprite> _mapSprites = new List<Sprite>();

    protected override bool IsSpritesExist
    {
        get { return _mapSprites.Count > 0; }
    }

    protected override IEnumerator LoadMapSprites()
    {
        _mapSprites.Clear();
        CityData city = CoreBase.Game.User == null ? null : CoreBase.Game.User.GetCity(CurrentCityId);
        if (city == null || city.Skin == null)
        {
            yield break;
        }
        foreach (CitySkinMaterial material in city.Skin.Materials)
        {
            material.RequestSprite(new LoadWaiter<Sprite> { sender = this, Callback = sprite => _mapSprites.Add(sprite) });
        }
    }

    protected override void ClearMapRenderersOptional()
    {
    }

    protected override void CreateMapSprites()
    {
        _mapSpriteRenderers.Add(_citySkinMaterial.AddComponent<SpriteRenderer>());
    }

    protected override void CreateMapSpritesOptional()
    {
    }

    protected override void AssignSprites()
    {
        for (int i = 0; i < _mapSpriteRenderers.Count && i < _mapSprites.Count; i++)
        {
            _mapSpriteRenderers[i].sprite = _mapSprites[i];
        }
    }
}
