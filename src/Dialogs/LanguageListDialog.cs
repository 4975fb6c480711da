/*
 * A base panel that lists the known languages in a scroll, highlights the current one and loads
 * another when it is clicked. Once that language has loaded, it opens the apply dialog with its
 * texts in the new language, while the rest of the interface keeps the current language.
 */
using System.Collections.Generic;
using SimpleJson;
using UnityEngine;

namespace Dialogs
{
    public abstract class LanguageListDialog : CaptionPanel
    {
        private List<LanguageListItem> _tiles;
        /// <summary>
        /// Code of the language being loaded; when it is non-empty, further clicks are ignored
        /// until loading finishes.
        /// </summary>
        private string                 _loadLanguage;

        protected override void CreateControls()
        {
            base.CreateControls();

            PanelCaption        = Language.Settings_Dialog.ChangeLanguage_WinName;
            DynamicControl content = CreateBackground();
            var        scroll  = content.AddChild<Scroll>();

            ScrollTopSpacing(scroll);

            string[] languages           = Parameters.KnownLanguages;
            string   currentLanguageCode = LanguageInitializer.currentLang;

            _tiles = new List<LanguageListItem>();
            for (int i = 0; i < languages.Length; i++)
            {
                // A tile starts selected only when its code matches the current language.
                LanguageListItem tile = new LanguageListItem(languages[i], languages[i] == currentLanguageCode);
                tile.OnClickEvent += OnClick;
                scroll.AddChild(tile);
                _tiles.Add(tile);
            }

            ScrollBottomSpacing(scroll);

            Update();
        }

        private void OnClick(string language)
        {
            // Clicks made while a panel is opening or a load is pending are dropped, so only one
            // load runs at a time.
            if (PanelManager.Instance.IsPanelOpening || !string.IsNullOrEmpty(_loadLanguage))
            {
                return;
            }

            SoundManager.Instance.PlaySoundByName("click_base", false);

            foreach (LanguageListItem listItem in _tiles)
            {
                // The highlight goes back to the current language, so the clicked tile is not
                // shown as selected.
                listItem.Selected = listItem.Language == LanguageInitializer.currentLang;
            }

            if (LanguageInitializer.currentLang == language)
            {
                return;
            }

            _loadLanguage = language;
            LanguageInitializer.LoadLanguage(_loadLanguage, LoadLanguageHandler);
        }

        private void LoadLanguageHandler(TextAsset langAsset)
        {
            PanelData data = new PanelData();
            data.Set("currentLanguage", _loadLanguage);
            // The loaded table replaces the language table only while the three dialog texts are
            // read, then the old table is restored.
            var lists = Language.listId;
            Language.listId = SimpleJson.JSON.Parse(langAsset.text);
            data.Set("caption", Language.Settings_Dialog.ChangeLanguage_WinName);
            data.Set("description", Language.Settings_Dialog.SettingsToTakeEffectRestartApplication);
            data.Set("button", Language.Common.Restart);
            Language.listId = lists;
            PanelManager.Instance.OpenPanel(typeof(LanguageApplyDialog), data);
            // Cleared after the dialog opens, which lets clicks through again.
            _loadLanguage = null;
        }

        #region Abstract members

        /// <summary>
        /// Subclasses supply the background that holds the scroll and the spacing above and below
        /// the list.
        /// </summary>
        protected abstract DynamicControl CreateBackground();

        protected abstract void ScrollTopSpacing(DynamicControl control);

        protected abstract void ScrollBottomSpacing(DynamicControl control);

        #endregion
    }
}
