/*
 * Base for developer-panel controls that load their prefab from the shared CheatsPanelControls
 * path and report a preferred size according to a chosen policy. Subclasses set SizePolicy and the
 * size bounds in their constructors. Layout then reads PreferableSize, which either returns one of
 * the bounds or clamps the base size into the min/max range.
 */
using System;
using EZData;

namespace CheatsGuiControls
{
  public abstract class CheatsPanelControl : DynamicControl
  {
    public enum ControlSizePolicy
    {
      Minimum,
      Maximum,
      Preferable
    }

    public ControlSizePolicy SizePolicy;
    public Point MinimalSize = new Point(0, 0, 0);
    public Point MaximalSize = new Point(Int32.MaxValue, Int32.MaxValue, 0);

    public CheatsPanelControl(string prefabName) : base(prefabName)
    { }

    public override Point PreferableSize
    {
      get
      {
        switch (SizePolicy)
        {
          case ControlSizePolicy.Minimum:
            return MinimalSize;
          case ControlSizePolicy.Maximum:
            // An unset maximum (Int32.MaxValue) is reported as 0 on that axis instead of a huge
            // size; e.g. MaximalSize (300, MaxValue) yields (300, 0).
            return new Point(MaximalSize.X == Int32.MaxValue ? 0 : MaximalSize.X, MaximalSize.Y == Int32.MaxValue ? 0 : MaximalSize.Y, 0);
          default:
            // Preferable clamps the base size into [MinimalSize, MaximalSize] per axis. The
            // minimum is applied first, so if a minimum exceeds its maximum, the maximum wins.
            var temp = base.PreferableSize;
            if (temp.X < MinimalSize.X) temp.X = MinimalSize.X;
            if (temp.Y < MinimalSize.Y) temp.Y = MinimalSize.Y;
            if (temp.X > MaximalSize.X) temp.X = MaximalSize.X;
            if (temp.Y > MaximalSize.Y) temp.Y = MaximalSize.Y;
            return temp;
        }
      }
    }

    protected override string PrefabPath
    {
      get { return "Controls/CheatsPanelControls"; }
    }
  }
}
