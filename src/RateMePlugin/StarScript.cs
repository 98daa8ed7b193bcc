namespace RateMePlugin
{
	using System;
	using FenveFen;

	// attached to each star button; positive is set on the stars that mean "rate the app"
	public class StarScript : ButtonClickHandler
	{
		public static event Action<bool, float> OnStarClicked;

		public bool positive;

		// x is where the clicked star is
		protected override void OnButtonClick()
		{
			if(OnStarClicked != null)
			{
				OnStarClicked(positive, transform.position.x);
			}
		}
	}
}
