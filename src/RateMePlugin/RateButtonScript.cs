/*
 * A click raises the static OnRateClicked; the null check skips it when nothing has subscribed.
 */
namespace RateMePlugin
{
	using System;
	using FenveFen;

	// attached to the rate button
	public class RateButtonScript : ButtonClickHandler
	{
		public static event Action OnRateClicked;

		protected override void OnButtonClick()
		{
			if(OnRateClicked != null)
			{
				OnRateClicked();
			}
		}
	}
}
