/*
 * A click raises OnClose; with no subscribers the null check makes it do nothing.
 */
namespace RateMePlugin
{
	using System;
	using FenveFen;

	// attached to the close button
	public class CloseButton : ButtonClickHandler
	{
		public static event Action OnClose;

		protected override void OnButtonClick()
		{
			if(OnClose != null)
			{
				OnClose();
			}
		}
	}
}
