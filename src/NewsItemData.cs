/*
 * Plain holder for one news item's id, title, content, day string and image link. Every field
 * except Title can be set only inside this class.
 */
using SimpleJson;


public class NewsItemData
{
    public NewsItemData(int id, string title, string content, string day, string imageURL)
    {
        Id = id;
        Title = title;
        Content = content;
        ImageURL = imageURL;
        Day = day;
    }

    public NewsItemData(JSONNode data)
    {
    }

    public string Title { get; set; }

    public string Content { get; private set; }

    public int Id { get; private set; }

    public string Day { get; private set; }

    public string ImageURL { get; private set; }
}
