/*
 * Runs one timed task as a coroutine. After StartDelay it raises OnTaskStarted, then raises
 * OnTaskWork every frame until WorkTime has elapsed, then raises OnTaskEnded and unregisters
 * itself from the owner set by Init.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TasksManagerItem : MonoBehaviour
{

    private bool _isActive;

    private TasksManager _owner;

    public delegate void TaskHanler();

    public event TaskHanler OnTaskStarted;
    public event TaskHanler OnTaskWork;
    public event TaskHanler OnTaskEnded;

    public class TaskParams
    {
        public float StartDelay;
        public float WorkTime;
        public bool DestroyAfterWork;

        public TaskParams(float startdelay, float workTime, bool destroyAfterWork)
        {
            StartDelay = startdelay;
            WorkTime = workTime;
            DestroyAfterWork = destroyAfterWork;
        }
    }

    /// <summary>
    /// Must be called before the task finishes, since the coroutine's last step unregisters through
    /// _owner.
    /// </summary>
    public void Init(TasksManager owner)
    {
        _owner = owner;
    }

    public void Activate(TaskParams taskParams)
    {
        StartCoroutine(TaskCoroutine(taskParams));
    }

    IEnumerator TaskCoroutine(TaskParams taskParams)
    {
        yield return new WaitForSeconds(taskParams.StartDelay);

        if (OnTaskStarted != null)
        {
            OnTaskStarted();
        }

        float workTimeCoolDown = taskParams.WorkTime;

        // A WorkTime of 0 or less skips the loop, so OnTaskWork is never raised; 0.5 s at 60 fps
        // gives about 30 calls.
        while (workTimeCoolDown > 0)
        {
            workTimeCoolDown -= Time.deltaTime;

            if (OnTaskWork != null)
            {
                OnTaskWork();
            }

            yield return null;
        }

        if (OnTaskEnded != null)
        {
            OnTaskEnded();
        }

        _owner.UnRegisterTask(this, taskParams.DestroyAfterWork);
    }

    public TasksManager GetOwner()
    {
        return _owner;
    }

    /// <summary>
    /// Stopping coroutines first ends any running task before its object is destroyed.
    /// </summary>
    public void Dispose()
    {
        StopAllCoroutines();
        Destroy(gameObject);
    }
}
