/// <summary>
/// Load-more row for mail lists, with mail-specific button and waiting texts.
/// </summary>
public class MailLoadMore : LoadMoreControl {
    public MailLoadMore() : base(Language.Mail_Dialog.ShowFullList, Language.Mail_Dialog.LoadingMessages) { 
    }
}
