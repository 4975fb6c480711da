/*
 * Shows the name and skin image of the unit at the head of a city's training queue. The block
 * hides itself when that queue is empty and does nothing when Data is null. CreateControls runs
 * UnitsUpdated once, so the block is filled as soon as it is built. ResetImage passes a null image
 * to the sprite property.
 */
using EZData;
using System.Linq;
using UnityEngine;

public class BarrackTrainingUnitIconBlock : BaseBlock
{
    protected Data.UnitData _queueData;

    private readonly Property<string> _nameProperty = new Property<string>();
    private readonly Property<Sprite> _unitSpriteProperty = new Property<Sprite>();

    public Property<string> NameProperty { get { return _nameProperty; } }

    public string Name
    {
        get { return NameProperty.GetValue(); }
        set { NameProperty.SetValue(value); }
    }

    public Property<Sprite> UnitSpriteProperty { get { return _unitSpriteProperty; } }

    public Sprite UnitSprite
    {
        get { return UnitSpriteProperty.GetValue(); }
        set { UnitSpriteProperty.SetValue(value); }
    }

    public BarrackTrainingUnitIconBlock(string prefabName = "BuildingsPanel/Barrack/Train/BarrackUnitTrainIconBlock") : base(prefabName) { }

    protected override void CreateControls()
    {
        base.CreateControls();

        UnitsUpdated();
    }

    protected override void UnitsUpdated()
    {
        base.UnitsUpdated();

        if (Data == null)
        {
            return;
        }

        CityData cityData = CoreBase.Game.User.GetCity(Data.CityId);
        // Visibility follows the queue, and an empty queue returns before First() could be called
        // on it.
        Visible = cityData.UnitsQueue.Count != 0;

        if (!Visible)
        {
            return;
        }

        _queueData = cityData.UnitsQueue.First().Value;

        // The localized name list is indexed by the unit's numeric id.
        Name = (string)Language.Units.Name[(int)_queueData.Unit.Id];
        SetImage(UnitSpriteProperty, DataHelper.GetUnitSkin(_queueData));
    }

    public void ResetImage()
    {
        if (UnitSpriteProperty != null)
        {
            SetImage(UnitSpriteProperty, null);
        }
    }
}
