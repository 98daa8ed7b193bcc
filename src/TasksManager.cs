/*
 * Creates a manager object on first access and tracks timed task objects. GetClearTask builds and
 * registers a task bound to this manager, and unregistering or disposing removes tasks and by
 * default destroys them.
 */
using System.Collections.Generic;
using UnityEngine;

public class TasksManager : MonoBehaviour
{

    private static TasksManager _instance;

    public static TasksManager Instance
    {
        get { 

            if (_instance == null)
            {
                GameObject go = new GameObject("TasksManager");
                _instance = go.AddComponent<TasksManager>();
            }

            return _instance; 
        }
    }

    public List<TasksManagerItem> TaskItems = new List<TasksManagerItem>();

    public TasksManagerItem GetClearTask(string taskName)
    {
        TasksManagerItem newTask = new GameObject("Task: " + taskName).AddComponent<TasksManagerItem>();
        newTask.Init(this);
        RegisterTask(newTask);
        return newTask;
    }

    public void RegisterTask(TasksManagerItem tasksManagerItem)
    {
        TaskItems.Add(tasksManagerItem);
    }

    /// <summary>
    /// Removal is skipped for an unknown task, but that task is still disposed when
    /// destroyAfterUnregister is true.
    /// </summary>
    public void UnRegisterTask(TasksManagerItem tasksManagerItem, bool destroyAfterUnregister = true)
    {
        if (TaskItems.Contains(tasksManagerItem))
        {
            TaskItems.Remove(tasksManagerItem);
        }
        
        if (destroyAfterUnregister)
        {
            tasksManagerItem.Dispose();
        }
    }

    public void DisposseTasks()
    {
        // The null check skips tasks whose objects were already destroyed; the list is cleared
        // afterwards in every case.
        foreach (TasksManagerItem task in TaskItems)
        {
            if (task != null)
            {
                task.Dispose();
            }
        }
        
        TaskItems.Clear();
    }
}
