/*
 * Plans a route along the tops of terrain with the same A* loop as the flying search, but a cell
 * also needs a solid voxel directly below it, moves come from combining DIRS with LEVELS, and the
 * neighbour budget is 5000. The goal is first replaced by the terrain's FindClosestTopBlock
 * result, and the route is written into path.steps. The maps, frontier and path field are shared
 * across calls, so searches must not overlap.
 */
using System.Collections.Generic;
using UnityEngine;

public class AStarSearchGround {
    public Dictionary<radium.IntVec3, radium.IntVec3> cameFrom;
    public Dictionary<radium.IntVec3, int> costSoFar;

    int min_passable_height;

    FrontierQueue frontier;
    TerrainManager terrain;
    radium.IntVec3 block;
    VoxelPathFlat path;

    public AStarSearchGround (TerrainManager t) {
        this.terrain = t;

        cameFrom = new Dictionary<radium.IntVec3, radium.IntVec3>();
        costSoFar = new Dictionary<radium.IntVec3, int>();
        frontier = new FrontierQueue();
    }

    /// <summary>
    /// Each offset is paired with every LEVELS entry, giving 15 candidates: a step along x or z at
    /// the same level, up one or down one, plus the zero offset, which becomes a straight drop with
    /// level -1 and a straight rise with +1.
    /// </summary>
    public static readonly radium.IntVec3[] DIRS = { new radium.IntVec3(-1,0,0),
        new radium.IntVec3(1,0,0),
        new radium.IntVec3(0,0,0), // Jump down a level
        new radium.IntVec3(0,0,-1),
        new radium.IntVec3(0,0,1) };
    public static readonly int[] LEVELS = { 0, 1, -1 };

    public static int Heuristic (radium.IntVec3 a, radium.IntVec3 b) {
        return Mathf.Abs(a.x - b.x) + Mathf.Abs(a.z - b.z) + Mathf.Abs(a.y - b.y);
    }

    /// <summary>
    /// Example with SINGLE_BLOCK collision: (5,20,5) passes when 20 lies within the altitude
    /// bounds, (5,19,5) is solid and (5,20,5) itself is empty.
    /// </summary>
    public bool Passable (radium.IntVec3 pos) {
        // for now: ground only, not in air or underground
        this.block = new radium.IntVec3();

        if (pos.y < path.settings.minAltitude)
            return false;
        if (pos.y > path.settings.maxAltitude)
            return false;

        // check ground first
        block.Set(pos.x, pos.y - 1, pos.z);
        bool isSolid = (terrain.GetWorldVoxel(block) > 0) ? true : false;
        if (!isSolid)
            return false;

        // check all the blocks that the path takes up
        // do it in XZ, X+1, XZ.., X-1, .. Z+1, .. Z-1, ..
        for (int i = 0; i < path.settings.collision.Length; i++) {
            this.block = pos + path.settings.collision[i];
            isSolid = (terrain.GetWorldVoxel(block) > 0) ? true : false;
            if (isSolid) {
                return false;
            }
        }

        return true;
    }

    public IEnumerable<radium.IntVec3> Neighbors (radium.IntVec3 pos) {
        foreach (int lvl in LEVELS) {
            foreach (radium.IntVec3 dir in DIRS) {
                radium.IntVec3 next = pos + dir;
                next.y += lvl;
                if (Passable(next))
                    yield return next;
            }
        }
    }

    public void CalculatePath (PathJob path_job) {
        this.path = path_job.path;
        radium.IntVec3 start = path.start;
        radium.IntVec3 goal = path.goal;
        bool hit;

        // The goal test below compares dequeued positions with this returned cell rather than the
        // requested goal.
        goal = terrain.FindClosestTopBlock(goal, 20, out hit);

        cameFrom.Clear();
        costSoFar.Clear();

        frontier.Clear();
        int cur_search = 0;
        frontier.Enqueue(start, 0);
        cameFrom[start] = start;
        costSoFar[start] = 0;

        AStarFlatNode current = new AStarFlatNode(start, 0);
        AStarFlatNode best_current = current;
        int best_current_heur = int.MaxValue;
        while(frontier.Count > 0) {
            // Break if stale
            if (path_job.update_id < path.latest_update_id) {
                // A newer job for the same path exists; the search stops with path.steps untouched
                // and releases its pending count.
                path.updatesInProgress--;
                return;
            }

            current = frontier.Dequeue();

            if (current.position == goal)
                break;

            int current_dist = Heuristic(current.position, goal);
            if (current_dist < best_current_heur) {
                best_current = current;
                best_current_heur = current_dist;
            }

            foreach (radium.IntVec3 next in Neighbors(current.position)) {
                cur_search++;

                int new_cost = costSoFar[current.position] + 1;
                if (!costSoFar.ContainsKey(next) || new_cost < costSoFar[next]) {
                    costSoFar[next] = new_cost;
                    int priority = new_cost + Heuristic(next, goal);
                    frontier.Enqueue(next, priority);
                    cameFrom[next] = current.position;
                }
            }

            // The budget counts generated neighbours, up to 15 per expansion; once passed, the
            // route ends at the dequeued node with the smallest heuristic.
            if (cur_search > 5000) {
                current = best_current;
                break;
            }
        }

        // A search that ran out of nodes short of the goal ends at the closest node found.
        if (current.position != goal) current = best_current;
        path.steps.Clear();
        radium.IntVec3 current_pos = current.position;
        path.steps.Add(current_pos);
        // The walk stops on start, which maps to itself in cameFrom, and always adds at least two
        // entries.
        while (true) {
            current_pos = cameFrom[current_pos];

            path.steps.Add(current_pos);

            if (current_pos == start)
                break;
        }

        // need to reverse to go start -> finish
        path.steps.Reverse();

        path.updatesInProgress--;
        path.num_steps = path.steps.Count;
    }
}
