using System.Collections.Generic;
using UnityEngine;

namespace FenveFen
{
    /// <summary>
    /// Shows the panels that lead out of the game one at a time: the newest is shown and the ones
    /// under it are hidden until it goes. Made on first use; lives through scene loads.
    /// </summary>
    public class ExternalLinksManager : MonoBehaviour
    {
        static ExternalLinksManager instance;
        public static ExternalLinksManager Instance
        {
            get
            {
                if (instance == null)
                {
                    GameObject go = new GameObject("ExternalLinksManager");
                    instance = go.AddComponent<ExternalLinksManager>();
                    DontDestroyOnLoad(go);
                }
                return instance;
            }
        }

        List<IExternalLink> links = new List<IExternalLink>();

        public void AddLink(IExternalLink link)
        {
            foreach (IExternalLink l in links)
            {
                if (!l.IsStatic)
                {
                    l.Show(false);
                }
            }
            links.Add(link);
            link.Show(true);
        }

        public void DeleteLink(IExternalLink link)
        {
            links.Remove(link);
            IExternalLink top = links.FindLast((l) => !l.IsStatic);
            if (top != null)
            {
                top.Show(true);
            }
        }
    }
}
