/*
 * Holds a phantom's map position, built lazily from "x", "y" and "kid" and cached after the first
 * read.
 */
using SimpleJson;

public class CityPhantomData : Data.BaseData
{
    public CityPhantomData(JSONNode data) : base(data)
    {

    }

    private Point _point;

    public Point Point
    {
        get
        {
            return _point ?? (_point = new Point(GetCachedInt("x"), GetCachedInt("y"), GetCachedInt("kid")));
        }
    }
}
