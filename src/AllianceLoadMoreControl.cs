/*
 * Clan-list "load more" control that hands localized show-more and loading captions to the
 * LoadMoreControl base.
 */
using UnityEngine;
using EZData;


public class AllianceLoadMoreControl : LoadMoreControl
{
    public AllianceLoadMoreControl()
        : base(Language.Alliance_PlayerIn_Dialog.ShowMoreClans, Language.Mail_Dialog.LoadingMessages)
    {

    }
	#region Public methods

	#endregion

	#region Protected methods

	#endregion

	#region Private methods

	#endregion
}
