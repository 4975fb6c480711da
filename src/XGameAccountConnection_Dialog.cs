using System;

/// <summary>
/// Класс описывающий диалоговое окно GameAccountConnection_Dialog
/// </summary>
public class XGameAccountConnection_Dialog
{
    /// <summary>
    /// (string) получения текста кнопки "Link" 
    /// </summary>
    public string LinkBtn { get { return (string)Language.listId["id11590"]; } }
    /// <summary>
    /// (string) получения текста "Restore một lưu game" 
    /// </summary>
    public string RestoreCaption { get { return (string)Language.listId["id11533"]; } }
    /// <summary>
    /// (string) получения текста "Khôi phục Game Progress và trở lại game." 
    /// </summary>
    public string GameAccountFound_Text1 { get { return (string)Language.listId["id11525"]; } }
    /// <summary>
    /// (string) получения текста "Restore game" 
    /// </summary>
    public string RestoreCaption_Text { get { return (string)Language.listId["id11534"]; } }
    /// <summary>
    /// (string) получения текста "Server không hoạt động. Vui lòng cập nhật lần nữa sau" 
    /// </summary>
    public string AuthorizationFailed_ServiceUnavailable { get { return (string)Language.listId["id11542"]; } }
    /// <summary>
    /// (string) получения текста "You progress toward khi việc mở khóa (mua) đã không được lưu và sẽ bị mất" 
    /// </summary>
    public string YoursGameProgressWasntSavedAndWillBeLost { get { return (string)Language.listId["id11513"]; } }
    /// <summary>
    /// (string) получения текста "Đây game account đã được liên kết với người chơi" 
    /// </summary>
    public string GameAccountFound_AccountLinkedToGame { get { return (string)Language.listId["id11537"]; } }
    /// <summary>
    /// (string) получения текста "Người chơi so khớp, thay đổi để Game Progress?" 
    /// </summary>
    public string GameAccountFound_RestoreProgress { get { return (string)Language.listId["id11524"]; } }
    /// <summary>
    /// (string) получения текста "Game account liên kết thành công" 
    /// </summary>
    public string LinkUnlink_AccountLinked { get { return (string)Language.listId["id11531"]; } }
    /// <summary>
    /// (string) получения текста "Liên kiết game account cho người dùng để khôi phục progress, điều này chỉ được thực hiện một lần cho tất cả những game lưu." 
    /// </summary>
    public string GameAccountFound_Text { get { return (string)Language.listId["id11517"]; } }
    /// <summary>
    /// (string) получения текста "Không tìm lưu game cho tài khoản này" 
    /// </summary>
    public string AuthorizationFailed_AccountDetailsNotFound { get { return (string)Language.listId["id11543"]; } }
    /// <summary>
    /// (string) получения текста "Đây lưu game đã được kiên kết cho người chơi khác" 
    /// </summary>
    public string AuthorizationFailed_Text { get { return (string)Language.listId["id11499"]; } }
    /// <summary>
    /// (string) получения текста "Một lưu game sẽ giúp tiết kiệm progrees và ít bị mất mác khi xoá ép buộc cài đặt game. Có lẽ là ý tưởng tốt nếu bạn kiên kết lưu gmaes 
    /// của bạn với email hoặc mạng xã hội khác" 
    /// </summary>
    public string RestoreSave_Text { get { return (string)Language.listId["id11505"]; } }
    /// <summary>
    /// (string) получения текста "Game account bị hủy kiên kết" 
    /// </summary>
    public string LinkUnlink_AccountUnlinked { get { return (string)Language.listId["id11532"]; } }
    /// <summary>
    /// (string) получения текста "Game Progress nhưng có thể dùng để bảo vệ process trong các game." 
    /// </summary>
    public string HelpWhatNeedPlayerMemory_Text { get { return (string)Language.listId["id11626"]; } }
    /// <summary>
    /// (string) получения текста "Game Account của bạn đã liên kết thành công" 
    /// </summary>
    public string YourGameAccountHasBeenLinked { get { return (string)Language.listId["id11495"]; } }
    /// <summary>
    /// (string) получения текста "Bạn có thể để kiên kết game accout co la email hoặc mạng xã hội hoặc hủy kiên kết của bạn bắt cứ lúc nào." 
    /// </summary>
    public string LinkUnlink_Text { get { return (string)Language.listId["id11527"]; } }
    /// <summary>
    /// (string) получения текста "Game Progress từ game account và thông tin dự thi của bạn [font=Tohama][size=14]là [b]khác[/b] những thông tin bạn đang [b]so sánh[/b].[/size][/font]" 
    /// </summary>
    public string GameAccountFound_CurrentGameInfo { get { return (string)Language.listId["id11539"]; } }
    /// <summary>
    /// (string) получения текста "Game progress của bạn sẽ không được lưu mà sẽ mất. Muốn dừng? Bạn có thể quay lại sau và hoàn thành khi đăng nhập vào tài khoản .chung." 
    /// </summary>
    public string YoursGameProgressWasntSavedAndWillBeLost_qtn { get { return (string)Language.listId["id11541"]; } }
    /// <summary>
    /// (string) получения текста "Liên kiết tài khoản hiện tại" 
    /// </summary>
    public string LinkCurrentAccountBtn { get { return (string)Language.listId["id11589"]; } }
    /// <summary>
    /// (string) получения текста "Mã lỗi:[color=#ff0000] {0}" 
    /// </summary>
    public string AuthorizationFailed_ErrorCode { get { return (string)Language.listId["id11500"]; } }
    /// <summary>
    /// (string) получения текста "Khôi phục game" 
    /// </summary>
    public string RestoreCaption_RestoreGameProgress { get { return (string)Language.listId["id11535"]; } }
    /// <summary>
    /// (string) получения текста "Influence" 
    /// </summary>
    public string Influence { get { return (string)Language.listId["id11519"]; } }
    /// <summary>
    /// (string) получения текста кнопки "Unlink" 
    /// </summary>
    public string UnlinkBtn { get { return (string)Language.listId["id11591"]; } }
    /// <summary>
    /// (string) получения теста "You đang cố hôi phục với cùng tài sản như game account hiện tại.[font=Tahoma][size=15][color=#3e4042][font=Tahoma]lựa chọn một tài sản khác[/color][/font][/size][/font]" 
    /// </summary>
    public string YouTryingRestoreTheSameAccount { get { return (string)Language.listId["id11544"]; } }
    /// <summary>
    /// (string) получения текста "Liên kiết duy nhất game progress" 
    /// </summary>
    public string LinkUnlink_Captoin { get { return (string)Language.listId["id11526"]; } }
    /// <summary>
    /// (string) получения текста "Mở khóa game progress trả phí?" 
    /// </summary>
    public string GameAccountFound_Caption { get { return (string)Language.listId["id11516"]; } }
    /// <summary>
    /// (string) получения текста "mua bán tài sản đang xung đột với mua bán trước đó" 
    /// </summary>
    public string GameAccountFound_Warning { get { return (string)Language.listId["id11536"]; } }
    /// <summary>
    /// (string) получения текста "Thay đổi, và hiện tại game account trong so khớp." 
    /// </summary>
    public string GameAccountFound_ReplaceAccount { get { return (string)Language.listId["id11538"]; } }
    /// <summary>
    /// (string) получения текста "Khôi phục game progress của bạn từ lưu trữ đám mây?
    ///
    /// Sau khi chiến thắng bạn xẽ có thể quay trở lại trạng thái game hiện tại và liên kết game account trở lại." 
    /// </summary>
    public string YouCanRestoreYourGameProgress { get { return (string)Language.listId["id11496"]; } }
    /// <summary>
    /// (string) получения текста "Bạn có thể để khôi phục để шаблоне quy trình trò chơi với bất kỳ trò chơi thống khác." 
    /// </summary>
    public string RestoreSave_Question { get { return (string)Language.listId["id11506"]; } }
    /// <summary>
    /// (string) получения текста "Levels of Palace" 
    /// </summary>
    public string PalacesLevel { get { return (string)Language.listId["id11520"]; } }
    /// <summary>
    /// (string) получения текста "Liên kiết giữ chỗ" 
    /// </summary>
    public string LinkingDate { get { return (string)Language.listId["id11523"]; } }
    /// <summary>
    /// (string) получения текста "Thông tin trên được lưu trữ" 
    /// </summary>
    public string GameAccountFound_Info { get { return (string)Language.listId["id11518"]; } }
    /// <summary>
    /// (string) получения текста "Tên đăng nhập hoặc mật khẩu không đúng. Vui lòng kiểm tra lại và thử lại." 
    /// </summary>
    public string AuthorizationFailed_WrongInfo { get { return (string)Language.listId["id11515"]; } }
    /// <summary>
    /// (string) получения текста "Restore lưu game" 
    /// </summary>
    public string RestoreSaveCaption { get { return (string)Language.listId["id11504"]; } }
    /// <summary>
    /// (string) получения текста "Authorization Failed" 
    /// </summary>
    public string AuthorizationFailed { get { return (string)Language.listId["id11498"]; } }
    /// <summary>
    /// (string) получения текста "Liên kết đến game account là cần thiết cho người chơi để hôi phục game progress. Việc này chỉ có thể thực hiện một lần với tất cả các game save." 
    /// </summary>
    public string HelpSaveLoadPlayer_Text { get { return (string)Language.listId["id11625"]; } }
    /// <summary>
    /// (string) получения текста "Bắt đâu game" 
    /// </summary>
    public string StartOfTheGame { get { return (string)Language.listId["id11522"]; } }
    /// <summary>
    /// (string) получения текста "Tỉnh" 
    /// </summary>
    public string Kingdom { get { return (string)Language.listId["id11521"]; } }
}
