/*
 * Notification entry that keeps text, a present flag and a present list in Property containers,
 * plus a plain id and sound name. DoExpired raises the Expired event for any subscribers.
 */
using Data;
using EZData;
using System.Collections.Generic;

public class NotificatonItem : Context
{
    public event EmptyHandler Expired;

    /// <summary>
    /// The containers stay private; their values are reached through the public plain properties
    /// below.
    /// </summary>
    private readonly Property<string> _privateTextProperty = new Property<string>();
    private readonly Property<bool> _privateIsPresentProperty = new Property<bool>();
    private readonly Property<List<PresentData>> _privatePresentsList = new Property<List<PresentData>>();

    private Property<string> TextProperty
    {
        get { return _privateTextProperty; }
    }
    private Property<bool> IsPresentProperty
    {
        get { return _privateIsPresentProperty; }
    }
    private Property<List<PresentData>> PresentsListProperty
    {
        get { return _privatePresentsList; }
    }

    public string Text
    {
        get { return TextProperty.GetValue(); }
        set { TextProperty.SetValue(value); }
    }
    public List<PresentData> PresentsList
    {
        get { return PresentsListProperty.GetValue(); }
        set { PresentsListProperty.SetValue(value); }
    }
    public bool IsPresent
    {
        get { return IsPresentProperty.GetValue(); }
        set { IsPresentProperty.SetValue(value); }
    }
    /// <summary>
    /// Id and Sound are plain values, not Property-backed.
    /// </summary>
    public int Id { get; set; }
    public string Sound { get; set; }

    public void DoExpired()
    {
        // With no subscribers, nothing happens.
        if (Expired != null)
            Expired();
    }
}
