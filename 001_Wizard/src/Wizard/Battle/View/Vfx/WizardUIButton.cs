using System.Collections.Generic;

namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// A button that also answers the press and the release of a touch, not only the click: the
	/// battle's information buttons show their panel while held.
	/// </summary>
	public class WizardUIButton : UIButton
	{
		public List<EventDelegate> onPress = new List<EventDelegate>();

		public List<EventDelegate> onRelease = new List<EventDelegate>();

		protected override void OnPress(bool isPressed)
		{
			base.OnPress(isPressed);
			if (!isEnabled)
			{
				return;
			}
			EventDelegate.Execute(isPressed ? onPress : onRelease);
		}
	}
}
