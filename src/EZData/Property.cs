/*
 * Base bindable property; OnValueChanged raises OnChange only when a handler is attached.
 */
namespace EZData
{
	public class Property : IBindingPathTarget
	{	
		public event NotifyPropertyChanged OnChange;
		
		protected void OnValueChanged()
		{
			if (OnChange != null) {
				OnChange ();
			}
		}
	}
}
