/*
 * Tracks how many news items are unread. The count starts from "nop" and is then adjusted locally,
 * while NewsCount is always read from the payload.
 */
using Data;

public class NewsStatusData : BaseData
{
    #region Constructors

    public NewsStatusData(SimpleJson.JSONNode data) : base(data)
    {
        _notReadedCount = GetCachedInt("nop");
    }

    #endregion

    #region Variales

    private int _notReadedCount;

    #endregion

    #region Properties

    public int NotReadedCount
    {
        get { return _notReadedCount; }
    }

    public int NewsCount
    {
        get { return GetCachedInt("cnt"); }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Decrements by one per call and clamps at zero, so calls at zero leave it unchanged.
    /// </summary>
    public void ReadNew(int nid)
    {
        _notReadedCount--;
        if (_notReadedCount < 0)
            _notReadedCount = 0;
    }

    public void ReadAll()
    {
        _notReadedCount = 0;
    }

    #endregion
}
