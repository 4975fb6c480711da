/*
 * The loading bar of the kingdom map: shown while map parts are loading. Each load started
 * counts up (Inc) and each ended counts down (Dec); Reset drops the count when the map goes.
 */
public class KingdomMapLoadingBar : Control
{
    private int _loading;

    public int Loading
    {
        get { return _loading; }
    }

    public void Inc()
    {
        _loading++;
        Visible = true;
    }

    public void Dec()
    {
        if (_loading > 0)
            _loading--;
        Visible = _loading > 0;
    }

    public void Reset()
    {
        _loading = 0;
        Visible = false;
    }
}
