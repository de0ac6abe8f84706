/*
 * Runs every path search on one separate worker thread fed by a locked job queue. The
 * QueuePathFromStartToEnd overloads set the endpoints, raise the path's pending count and latest
 * id, and enqueue a PathJob carrying that id; the worker sends a flat-path job to the ground
 * search when its surface is FLAT and to the flying search otherwise, and a sticky-path job to the
 * sticky search. A search drops its job once a newer id exists for the same path.
 */
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System;

using UnityEngine;

public class PathJob
{
    public VoxelPathFlat path;
    public VoxelPathSticky path_sticky;

    public int update_id;

    public PathJob (VoxelPathFlat p, int id)
    {
        this.path = p;
        this.update_id = id;
    }
    public PathJob(VoxelPathSticky p, int id)
    {
        this.path_sticky = p;
        this.update_id = id;
    }
}

public class VoxelPathfinder {
    public static VoxelPathfinder instance;

    AStarSearchGround a_star_ground;
    AStarSearchSticky a_star_sticky;
    AStarSearchFlying a_star_flying;

    TerrainManager terrain;

    Queue<PathJob> pathQueue;
    Thread thread;

    public VoxelPathfinder (TerrainManager in_terrain) {
        instance = this;

        this.terrain = in_terrain;

        this.pathQueue = new Queue<PathJob>(20);

        this.a_star_ground = new AStarSearchGround(this.terrain);
        this.a_star_sticky = new AStarSearchSticky(this.terrain);
        this.a_star_flying = new AStarSearchFlying(this.terrain);

        // create thread instead of coroutine
        this.thread = new Thread(new ThreadStart(PathfindingWorkerThread));
        // The worker starts immediately and polls until terrain.stopThreads is set, sleeping 10 ms
        // whenever the queue is empty.
        thread.Start();
    }

    void PathfindingWorkerThread () {
        try {
            while (!terrain.stopThreads) {
                PathJob job = null;

                lock (pathQueue) {
                    if (pathQueue.Count > 0)
                        job = pathQueue.Dequeue();
                }

                if (job != null) {
                    if (job.path != null)
                    {
                        if(job.path.settings.pathSurface == PathSettings.PathSurface.FLAT)
                            this.a_star_ground.CalculatePath(job);
                        else
                            this.a_star_flying.CalculatePath(job);
                    } else if(job.path_sticky != null) {
                        this.a_star_sticky.CalculatePath(job);
                    }
                } else {
                    // No work, sleep for a bit
                    Thread.Sleep(10);
                }
            }
        } catch (System.Exception e) {
            // Any exception is logged and ends the loop, so no further jobs run.
            Debug.Log(e.ToString());
        }
    }

    void AddPathToQueue(VoxelPathFlat path) {
        // Example: latest_update_id 3 becomes 4 and the job carries 4; a second request before it
        // finishes raises the id to 5, and job 4 stops at its next stale check.
        path.updatesInProgress++;
        path.latest_update_id++;
        lock (pathQueue)
            pathQueue.Enqueue(new PathJob(path, path.latest_update_id));
    }
    void AddPathToQueue(VoxelPathSticky path)
    {
        path.updatesInProgress++;
        path.latest_update_id++;
        lock (pathQueue)
            pathQueue.Enqueue(new PathJob(path, path.latest_update_id));
    }

    public void QueuePathFromStartToEnd(VoxelPathFlat path, Vector3 start, Vector3 end) {
        // Both world-space points are converted to voxel coordinates before queuing.
        path.start = terrain.WorldSpaceToWorldVoxel(start);
        path.goal = terrain.WorldSpaceToWorldVoxel(end);

        AddPathToQueue(path);
    }
    public void QueuePathFromStartToEnd(VoxelPathSticky path, radium.IntVec3 start, byte orientation, Vector3 end)
    {
        path.start = new PathPointSticky(start,orientation);
        path.goal = terrain.WorldSpaceToWorldVoxel(end);

        AddPathToQueue(path);
    }
}
