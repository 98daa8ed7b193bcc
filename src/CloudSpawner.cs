/*
 * Repeatedly activates a random inactive CloudItem at a random spawn point, then waits a random
 * delay. CloudItem moves each cloud and deactivates it once it leaves the view, which puts it back
 * into the free pool for a later pass.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CloudSpawner : MonoBehaviour
{
    public CloudItem[] CloudItems;
    public Transform[] SpawnPoints;

    public float SpawnMinDelay = 2.0f;
    public float SpawnMaxDelay = 5.0f;

    void Start()
    {
        // With no clouds configured, the coroutine never starts.
        if (CloudItems.Length <= 0)
            return;

        StartCoroutine(SpawnClouds());
    }

    IEnumerator SpawnClouds()
    {
        while (gameObject.activeInHierarchy)
        {
            // The float Range can return either end, so with the defaults the wait is 2 to 5
            // seconds.
            float spawnDellay = Random.Range(SpawnMinDelay, SpawnMaxDelay);
            WaitForSeconds waitSecTimer = new WaitForSeconds(spawnDellay);
            // The free list is rebuilt on each pass; when every cloud is active, this pass spawns
            // nothing and just waits.
            List<CloudItem> freeClouds = new List<CloudItem>();

            for (int i = 0; i < CloudItems.Length; i++)
            {
                CloudItem cloudItem = CloudItems[i];
                if (!cloudItem.IsAnabled)
                {
                    freeClouds.Add(cloudItem);
                }
            }

            if (freeClouds.Count > 0)
            {
                int randCloudIndex = Random.Range(0, freeClouds.Count);
                // The integer Range excludes its maximum, so the index runs from 0 to Length-1.
                int randSpawnPointIndex = Random.Range(0, SpawnPoints.Length);

                CloudItem freeCloud = freeClouds[randCloudIndex];
                freeCloud.transform.position = SpawnPoints[randSpawnPointIndex].position;
                // Activating the cloud fires CloudItem.OnEnable, which starts its movement.
                freeCloud.IsAnabled = true;
            }

            yield return waitSecTimer;
        }
    }
}
