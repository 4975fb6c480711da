/*
 * Single jewel socket on an armor row. It puts an image path and a jewel class into bound
 * properties that its view displays. With the default arguments it shows an empty socket: the path
 * is empty, and Undefined matches no case, so Class stays unset.
 */
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

public class JewelryArmorSlot : DynamicControl
{
    // Jewelry Element image
    private readonly EZData.Property<Texture2D> _privateImageProperty = new EZData.Property<Texture2D>();
    public Texture2D Image
    {
        get
        {
            return ImageProperty.GetValue();
        }
        set
        {
            ImageProperty.SetValue(value);
        }
    }

    public EZData.Property<Texture2D> ImageProperty
    {
        get { return _privateImageProperty; }
    }

    private readonly EZData.Property<string> _privateClassProperty = new EZData.Property<string>();
    public string Class
    {
        get
        {
            return ClassProperty.GetValue();
        }
        set
        {
            ClassProperty.SetValue(value);
        }
    }

    public EZData.Property<string> ClassProperty
    {
        get { return _privateClassProperty; }
    }

    public JewelryArmorSlot(string path = "", MaterialClassType classType = MaterialClassType.Undefined)
         :base("BuildingsPanel/Jewelry/Inlay/JewelryArmorSlot")
    {
        // The image is set from the given path, which is empty for an empty socket.
        SetImage(ImageProperty, path);
        SetJewelClass(classType);
    }

    /// <summary>
    /// Turns the class into the style name the view binds to; classes other than the six listed
    /// leave Class unchanged.
    /// </summary>
    private void SetJewelClass(MaterialClassType classType)
    {
        switch (classType)
        {
            case MaterialClassType.Simple:
                Class = "Simple";
                break;
            case MaterialClassType.Usual:
                Class = "Usual";
                break;
            case MaterialClassType.Unusual:
                Class = "Unusual";
                break;
            case MaterialClassType.Magic:
                Class = "Magic";
                break;
            case MaterialClassType.Epic:
                Class = "Legendary";
                break;
            case MaterialClassType.Legendary:
                Class = "Epic";
                break;
        }
    }
}
