using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Nimbatus.Scripts.World.Terrain.Common
{
    /// <summary>
    /// Runs on the main thread the work that worker threads queue (locking the queue).
    /// </summary>
    public class TerrainTaskManager : MonoBehaviour
    {
        public static readonly Queue<Action> MainThreadQueue = new Queue<Action>();

        public void Update()
        {
            while (true)
            {
                Action task;
                lock (MainThreadQueue)
                {
                    if (MainThreadQueue.Count == 0)
                    {
                        return;
                    }
                    task = MainThreadQueue.Dequeue();
                }
                task();
            }
        }
    }
}
