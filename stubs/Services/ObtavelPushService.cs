// Stand-in for the push-news service: the news are the ones the host queued (QueueNews); a news
// item's action opens its link.
using System.Collections.Generic;
using UnityEngine;

public class ObtavelPushService
{
    public static ObtavelPushService Instance = new ObtavelPushService();

    readonly Queue<string[]> news = new Queue<string[]>();
    string[] shown;

    /// <summary>
    /// Host call: a news item arrives.
    /// </summary>
    public void QueueNews(string title, string url)
    {
        news.Enqueue(new string[] { title, url });
    }

    /// <summary>
    /// True when a news item is waiting; with show, it is taken to be shown.
    /// </summary>
    public bool PSShowNews(bool show)
    {
        if (news.Count == 0)
        {
            return false;
        }
        if (show)
        {
            shown = news.Dequeue();
            Debug.Log("ObtavelPushService: news " + shown[0]);
        }
        return true;
    }

    /// <summary>
    /// Runs the action of the news shown: opens its link.
    /// </summary>
    public void PSRunAction()
    {
        if (shown != null)
        {
            Application.OpenURL(shown[1]);
        }
    }
}
