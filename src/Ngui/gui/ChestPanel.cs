/*
 * Places a ChestBlock in a shaded empty dialog; cleanup runs the base cleanup first and then
 * Common.CloseChest.
 */

	public class ChestPanel : DynamicDialog
	{
		public ChestPanel() : this("EmptyDialogWithShading") {}

		protected ChestPanel(string prefabName) : base(prefabName) {}

		protected override void CreateControls()
		{
			base.CreateControls();
			AddChild(IoCSetup.Resolve<ChestBlock>());
		}

		public override void Clean()
		{
			base.Clean();
			Ngui.gui.Common.CloseChest();
		}
	}
