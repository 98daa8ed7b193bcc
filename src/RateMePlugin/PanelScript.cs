/*
 * Each time the panel is enabled, fades its Image alpha from zero up to target_alpha, starts
 * RateMeModule's localised clip and registers with ExternalLinksManager until disabled.
 * Show(false) hides the panel by scaling it to zero and pauses that audio; Show(true) restores
 * both.
 */
#define YSA_DEBUG
namespace RateMePlugin
{
	using UnityEngine;
	using UnityEngine.UI;
	using FenveFen;

	// attached to panel!
	[RequireComponent(typeof(Image))]
	public class PanelScript : MonoBehaviour, IExternalLink
	{
		public float anim_speed = 0.05f;
		
		private bool animate; // used in update
		private float target_alpha = 0.392156875f;
		
		private Image img;
		
		#region IExternalLinkInterface
		public bool IsStatic { get { return false; } }
		public void Show(bool param) { ActivatePanel(param); }
		#endregion
		
		#region ClassMethodsAndEvents
		public void OnEnable()
		{
			ShowBackground();
			CreateLink();
			RateMeModule.Instance.PlaySound(true);
		}
		
		public void OnDisable()
		{
			DestroyLink();
		}
		
		public void Awake()
		{
			img = GetComponent<Image>();
		}
		#endregion
		
		// ------------------------------- METHODS -------------------------------
		private void ShowBackground()
		{
			// Adding the negative of the current alpha sets it to zero, restarting the fade from
			// transparent.
			SetAlpha(-img.color.a);
			animate = true;
		}
		
		private void ActivatePanel(bool param)
		{
			transform.localScale = param ? Vector3.one : Vector3.zero;
			RateMeModule.Instance.PuauseAudio(!param);
		}
		
		// for bg fade in
		private void Update()
		{
			if(animate)
			{
				// Unscaled time keeps the fade running even when Time.timeScale is 0; alpha rises
				// by 1 per second, so the fade lasts target_alpha seconds.
				float i = Time.unscaledDeltaTime;
				float c = SetAlpha(i);
				// Exact equality is reached because SetAlpha clamps the sum to target_alpha.
				if(c == target_alpha)
				{
					animate = false;
				}
			}
		}
		
		private float SetAlpha(float val)
		{
			Color c = img.color;
			c.a += val;
			
			if(c.a >= target_alpha)
			{
				c.a = target_alpha;
			}
			
			img.color = c;
			
			return c.a;
		}
		// ------------------------------- METHODS -------------------------------
		
		public void CreateLink()
		{
			FenveFen.ExternalLinksManager.Instance.AddLink(this);
		}
		
		public void DestroyLink()
		{
			FenveFen.ExternalLinksManager.Instance.DeleteLink(this);
		}
	}
}
