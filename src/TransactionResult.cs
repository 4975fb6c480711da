/// <summary>
/// The status of a store purchase that bit.dtr2 reports ("sts", BillingStatistics.TransactionResultEvent).
/// </summary>
public static class TransactionResult
{
    public const int Success = 0;
    public const int Canceled = 1;
    public const int Failed = 2;
}
