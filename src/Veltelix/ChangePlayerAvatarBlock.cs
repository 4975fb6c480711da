/*
 * Lets the player pick an avatar: it loads ten built-in avatar textures, shows the current avatar,
 * the item that pays for a change and that item's price, and a Facebook photo when one is
 * available. CreateControls fills all display fields once. AvatarClick then swaps MainAvatar and
 * SelectedAvatar as the user picks, while _oldAvatarUrl keeps the starting value. Index 11 stands
 * for any photo avatar.
 */
using Assets.Core.Scripts.Helpers;
using Data;
using Facebook.Unity;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

namespace Veltelix
{
    class ChangePlayerAvatarBlock : global::ChangePlayerAvatarBlock
    {        
        /// <summary>
        /// Ignores num, so whatever the base passes, the selection becomes the photo index.
        /// </summary>
        protected override void SetSelectedAvatar(int num)
        {
            SelectedAvatar = 11;//Все фотографии сделал индексом 11, чтобы они были в самом низу
        }

        /// <summary>
        /// num must box an int because it is cast back with (int); for example, 3 loads
        /// GUI/Avatars/avatar_3 and selects 3.
        /// </summary>
        public void AvatarClick(object num)
        {
            _newAvatarUrl = "GUI/Avatars/avatar_" + num;
            MainAvatar = Resources.Load<Texture2D>(_newAvatarUrl);
            SelectedAvatar = (int)num;
        }

        protected override void CreateControls()
        {
            base.CreateControls();
            DictionaryInfo.Item itemInfo = DataHelper.GetItemInfo((ItemType) IconType);
            ItemData itemData = DataHelper.GetUserItem((ItemType) IconType);

            SetImage(ImageProperty, itemInfo.IconURL);

            // Missing item data counts as zero, so the count label reads x0 and hasItem is false.
            int itemUserHas = itemData == null ? 0 : itemData.Count;
            hasItem = itemUserHas > 0;
            Count = string.Format("{0} x{1}", Language.Items_Store_Dialog.PlayerHas2, Helper.FormatNumberWithSeparator(itemUserHas, 0, ",", false));
            Price = itemInfo.RealMoney;

            ChangeAvatarItemDescription = string.Format("[dca563]{0}[-]",
                string.Format(Language.Stronghold_Dialog.WithHelpOfItemNYouAtAnyMomentCanChangeYourIcon,
                    "[ffe49c]" + Language.Items.Name[itemInfo.Id] + "[-]"));

            // A URL containing http is a photo and gets index 11; any other URL has the segment
            // after its first underscore parsed, so GUI/Avatars/avatar_7 gives 7.
            _oldAvatarUrl = _newAvatarUrl = CoreBase.Game.User.Avatar;
            Helper.LoadUserAvatar(this._newAvatarUrl, MainAvatarProperty);

            //Определяем индекс фотографии, которая установлена на данный момент
            SelectedAvatar = (_oldAvatarUrl.IndexOf("http") >= 0) ? 11 : int.Parse(_oldAvatarUrl.Split('_')[1]);
            LoadAvatars();

            SelectAvatarLabel = Language.AcquaintanceWithPlayer_Dialog.Icon;
            
            FbAvaText = Language.AcquaintanceWithPlayer_Dialog.PhotoFromFacebook;

            BuyAndUseButtonText = Language.Common.BuyAndApply;
            UseButtonText = Language.Common.Apply;

            // The Facebook photo loads only when the SDK session is logged in and the account is
            // linked; otherwise FBConnected keeps its earlier value.
            if (FB.IsLoggedIn && CoreBase.Game.SocialManager.IsFacebookLinked)
            {
                FBConnected = true;
                Helper.LoadUserAvatar(CoreBase.Game.FacebookManager.UserAvatarURL, AvatarFbProperty);
            }
        }

        /// <summary>
        /// Fills Avatar1 to Avatar10 from avatar_1 to avatar_10 under GUI/Avatars.
        /// </summary>
        private void LoadAvatars()
        {
            Avatar1 = Resources.Load<Texture2D>("GUI/Avatars/avatar_1");
            Avatar2 = Resources.Load<Texture2D>("GUI/Avatars/avatar_2");
            Avatar3 = Resources.Load<Texture2D>("GUI/Avatars/avatar_3");
            Avatar4 = Resources.Load<Texture2D>("GUI/Avatars/avatar_4");
            Avatar5 = Resources.Load<Texture2D>("GUI/Avatars/avatar_5");
            Avatar6 = Resources.Load<Texture2D>("GUI/Avatars/avatar_6");
            Avatar7 = Resources.Load<Texture2D>("GUI/Avatars/avatar_7");
            Avatar8 = Resources.Load<Texture2D>("GUI/Avatars/avatar_8");
            Avatar9 = Resources.Load<Texture2D>("GUI/Avatars/avatar_9");
            Avatar10 = Resources.Load<Texture2D>("GUI/Avatars/avatar_10");
        }
    }
}
