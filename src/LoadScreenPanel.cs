/*
 * Loading screen panel that shows bound progress and caption values and, while shown, drifts three
 * layers with device tilt. Showed subscribes FrameUpdateHandler to PanelManager's per-frame event
 * and Hided removes it, so the handler runs only between the two. SetProgress and IncrementStep
 * write progress, caption and progress visibility together. FrameUpdateHandler eases the back,
 * archer and hero positions toward targets derived from tilt.
 */
using EZData;
using UnityEngine;

public class LoadScreenPanel : PanelControl
{
    private readonly Property<float> _privateProgressProperty = new Property<float>();

    private readonly Property<string> _privateTextProperty = new Property<string>();

    private readonly Property<string> _privateDebugTextProperty = new Property<string>();

    private readonly Property<Color> _privateColorProperty = new Property<Color>();

    private readonly Property<bool> _privateProgressVisibleProperty = new Property<bool>();

    private readonly Property<bool> _privateWaitAnimationVisibleProperty = new Property<bool>();

    private readonly Property<string> _privateUserIDProperty = new Property<string>();

    private readonly Property<Vector3> _privateHeroPositionProperty = new Property<Vector3>();

    private readonly Property<Vector3> _privateArcherPositionProperty = new Property<Vector3>();

    private readonly Property<Vector3> _privateBackPositionProperty = new Property<Vector3>();

    public Property<float> ProgressProperty
    {
        get { return _privateProgressProperty; }
    }

    public float Progress
    {
        get { return ProgressProperty.GetValue(); }
        set { ProgressProperty.SetValue(value); }
    }

    public Property<string> TextProperty
    {
        get { return _privateTextProperty; }
    }

    public string Text
    {
        get { return TextProperty.GetValue(); }
        set { TextProperty.SetValue(value); }
    }

    public Property<string> DebugTextProperty
    {
        get { return _privateDebugTextProperty; }
    }

    public string DebugText
    {
        get { return DebugTextProperty.GetValue(); }
        set { }
    }

    public Property<Color> ColorProperty
    {
        get { return _privateColorProperty; }
    }

    public Color Color
    {
        get { return ColorProperty.GetValue(); }
        set { ColorProperty.SetValue(value); }
    }

    public Property<bool> ProgressVisibleProperty
    {
        get { return _privateProgressVisibleProperty; }
    }

    public bool ProgressVisible
    {
        get { return ProgressVisibleProperty.GetValue(); }
        set { ProgressVisibleProperty.SetValue(value); }
    }

    public Property<bool> WaitAnimationVisibleProperty
    {
        get { return _privateWaitAnimationVisibleProperty; }
    }

    public bool WaitAnimationVisible
    {
        get { return WaitAnimationVisibleProperty.GetValue(); }
        set { WaitAnimationVisibleProperty.SetValue(value); }
    }

    public Property<string> UserIDProperty
    {
        get { return _privateUserIDProperty; }
    }

    public string UserID
    {
        get { return UserIDProperty.GetValue(); }
        set { }
    }

    public Property<Vector3> HeroPositionProperty
    {
        get { return _privateHeroPositionProperty; }
    }

    public Vector3 HeroPosition
    {
        get { return HeroPositionProperty.GetValue(); }
        set { HeroPositionProperty.SetValue(value); }
    }

    public Property<Vector3> ArcherPositionProperty
    {
        get { return _privateArcherPositionProperty; }
    }

    public Vector3 ArcherPosition
    {
        get { return ArcherPositionProperty.GetValue(); }
        set { ArcherPositionProperty.SetValue(value); }
    }

    public Property<Vector3> BackPositionProperty
    {
        get { return _privateBackPositionProperty; }
    }

    public Vector3 BackPosition
    {
        get { return BackPositionProperty.GetValue(); }
        set { BackPositionProperty.SetValue(value); }
    }



    /// <summary>
    /// Targets are recomputed every frame from the current tilt.
    /// </summary>
    private Vector3 _finalBackPosition;
    private Vector3 _finalHeroPosition;
    private Vector3 _finalArcherPosition;

    /// <summary>
    /// Each frame moves a layer 1/10 of its remaining distance; the division is done in float
    /// because the positions are floats.
    /// </summary>
    private const int Speed = 10;

    protected override void Showed()
	{
		 base.Showed();
        ProgressVisible = true;
        // Paired with the removal in Hided; without it the handler would keep running after the
        // panel hides.
        PanelManager.Instance.FrameUpdate += FrameUpdateHandler;

    }
    protected override void Hided()
    {
        base.Hided();
        PanelManager.Instance.FrameUpdate -= FrameUpdateHandler;
    }

    public void SetProgress(string text, float percent = 0)
    {
        ProgressVisible = true;
        Progress = percent;
        // percent is a fraction: 0.45 formats as 45 percent with "p0" and is appended directly to
        // text, while zero or a negative value gives text alone.
        Text = percent > 0 ? text + percent.ToString("p0") : text;
    }

    public void IncrementStep(float progress)
    {
        ProgressVisible = true;
        Progress = progress;
        // The caption always uses the fixed "Loading... " prefix.
        Text = "Loading... " + progress.ToString("p0");
    }

    private void FrameUpdateHandler()
    {
        // Tilt on each axis is clamped to ±0.2.
        float maxValue = 0.2f;
        float acceperationX = Input.acceleration.x;
        float acceperationY = Input.acceleration.y;

        if (acceperationX > maxValue)
            acceperationX = maxValue;
        if (acceperationX < -maxValue)
            acceperationX = -maxValue;

        if (acceperationY > maxValue)
            acceperationY = maxValue;
        if (acceperationY < -maxValue)
            acceperationY = -maxValue;

        // Targets scale the clamped tilt per layer, so the back moves farthest (up to ±53 in x and
        // ±50 in y), the archer up to ±41.4 and ±40, and the hero ±24.
        _finalBackPosition = new Vector3(acceperationX * 265, acceperationY * 250, 0);
        _finalArcherPosition = new Vector3(acceperationX * 207, acceperationY * 200, 0);
        _finalHeroPosition = new Vector3(acceperationX * 120, acceperationY * 120, 0);
        
        // Easing example: moving from 0 toward 53, back x goes 5.3, then 10.07, and approaches 53
        // over later frames without overshooting.
        var deltaX1 = (_finalBackPosition.x - BackPosition.x) / Speed;
        var deltaY1 = (_finalBackPosition.y - BackPosition.y) / Speed;
        var deltaX2 = (_finalHeroPosition.x - HeroPosition.x) / Speed;
        var deltaY2 = (_finalHeroPosition.y - HeroPosition.y) / Speed;
        var deltaX3 = (_finalArcherPosition.x - ArcherPosition.x) / Speed;
        var deltaY3 = (_finalArcherPosition.y - ArcherPosition.y) / Speed;
        BackPosition = new Vector3(BackPosition.x + deltaX1, BackPosition.y + deltaY1, 0);
        ArcherPosition = new Vector3(ArcherPosition.x + deltaX3, ArcherPosition.y + deltaY3, 0);
        HeroPosition = new Vector3(HeroPosition.x + deltaX2, HeroPosition.y + deltaY2, 0);
    }
}
