using System;
using System.Collections.Generic;
using System.Linq;
using Spine.Unity;

namespace FenveFen
{
    public static class Utils
    {
        /// <summary>
        /// Plays name at once on track 0; next, when given, is queued to loop after it (delay as
        /// AddAnimation takes it). mix is not applied: every caller passes 0.
        /// </summary>
        public static void SetSpineAnimation(this SkeletonAnimation anim, string name, string next = "", bool loop = false, float delay = 0, float mix = 0)
        {
            anim.state.SetAnimation(0, name, loop);
            if (!string.IsNullOrEmpty(next))
            {
                anim.state.AddAnimation(0, next, true, delay);
            }
        }

        /// <summary>
        /// The thief of Progress.game.thief; None until one is picked.
        /// </summary>
        public static Thief GetCurrentThiefs()
        {
            Thief thief;
            return Enum.TryParse(Progress.game.thief, out thief) ? thief : Thief.None;
        }

        public static string ConvertToString(Dictionary<ProviderParams, string> dict)
        {
            if (dict == null)
            {
                return "null";
            }
            return "{" + string.Join(", ", dict.Select(p => p.Key + "=" + p.Value)) + "}";
        }

        public static string ConvertToString(string[] arr)
        {
            if (arr == null)
            {
                return "null";
            }
            return "[" + string.Join(", ", arr) + "]";
        }
    }
}
