/*
 * The activation half of KingdomsView: preloads the wonder icons that the kingdom markers draw,
 * lays the background out over the cells that hold kingdoms (with a border around them), sets the
 * camera bounds, places one KingdomsInfoView marker for each known kingdom, subscribes the input and
 * panel handlers that SetInactiveState removes, and lifts the clouds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class KingdomsView
{
    private IEnumerator Activate() {
        var kingdoms = new List<Data.KingdomData>(CoreBase.Game.KingdomManager.KingdomsById.Values);

        var icons = new HashSet<string>();
        foreach (var kingdom in kingdoms) {
            var wonder = DataHelper.GetWonderById(kingdom.WonderType);
            if (wonder != null && !string.IsNullOrEmpty(wonder.WonderMapIcon))
                icons.Add(wonder.WonderMapIcon);
        }
        if (!Bundles.Textures.TryPreload(icons))
            yield return Bundles.Textures.WaitForPreload(icons);
        foreach (var icon in icons)
            preloadedTextures[icon] = Bundles.Textures.GetAsset(icon);

        CreateBackground(kingdoms);

        foreach (var kingdom in kingdoms) {
            var marker = Instantiate(KingdomsInfoPrefab);
            marker.transform.parent = transform;
            marker.transform.localPosition = CalcKingdomPosition(kingdom.Point) + _textureOffset;
            childs.Add(marker);
            var view = marker.GetComponent<KingdomsInfoView>();
            if (view != null)
                view.Init(kingdom);
        }

        if (_inputController != null) {
            _inputController.ScrollEvent += InputControllerScrollEvent;
            _inputController.ZoomEvent += InputControllerZoomEvent;
            _inputController.ClickEvent += InputControllerClickEvent;
        }
        PanelManager.Instance.PanelOpened += PanelManager_PanelOpened;
        PanelManager.Instance.PanelClosed += PanelManager_PanelClosed;

        RestoreCameraPosition();
        CompetitionsChanged();
        StartCoroutine(HideCloudsCoroutine());
    }

    /// <summary>
    /// Each block of 5 x 4 kingdoms is one unit cell centred on (column, -row): the cells from the
    /// first to the last kingdom get the main back, the ring around them the edge and corner sprites
    /// (the two variants of an edge alternate), and the camera is kept inside that ring.
    /// </summary>
    private void CreateBackground(List<Data.KingdomData> kingdoms) {
        if (kingdoms.Count == 0)
            return;
        int minX = int.MaxValue, maxX = int.MinValue, minY = int.MaxValue, maxY = int.MinValue;
        foreach (var kingdom in kingdoms) {
            int x = Mathf.FloorToInt(kingdom.Point.X / 5f);
            int y = Mathf.FloorToInt(kingdom.Point.Y / 4f);
            minX = Mathf.Min(minX, x);
            maxX = Mathf.Max(maxX, x);
            minY = Mathf.Min(minY, y);
            maxY = Mathf.Max(maxY, y);
        }

        for (int x = minX; x <= maxX; x++) {
            for (int y = minY; y <= maxY; y++)
                CreateSprite(SPRITE_MAIN_BACK, x, -y);
            bool second = (x - minX) % 2 == 1;
            CreateSprite(second ? SPRITE_TOP_2 : SPRITE_TOP, x, -(minY - 1));
            CreateSprite(second ? SPRITE_BOTTOM_2 : SPRITE_BOTTOM, x, -(maxY + 1));
        }
        for (int y = minY; y <= maxY; y++) {
            bool second = (y - minY) % 2 == 1;
            CreateSprite(second ? SPRITE_LEFT_2 : SPRITE_LEFT, minX - 1, -y);
            CreateSprite(second ? SPRITE_RIGHT_2 : SPRITE_RIGHT, maxX + 1, -y);
        }
        CreateSprite(SPRITE_TOP_LEFT, minX - 1, -(minY - 1));
        CreateSprite(SPRITE_TOP_RIGHT, maxX + 1, -(minY - 1));
        CreateSprite(SPRITE_BOTTOM_LEFT, minX - 1, -(maxY + 1));
        CreateSprite(SPRITE_BOTTOM_RIGHT, maxX + 1, -(maxY + 1));

        MinimumPosition = new Vector3(minX - 1.5f, -(maxY + 1.5f));
        MaximumPosition = new Vector3(maxX + 1.5f, -(minY - 1.5f));
    }
}
