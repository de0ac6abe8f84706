/*
 * Plans a flying route by A* over voxel cells, where every move to a neighbour offset costs 1.
 * CalculatePath reads start and goal from the job's flat path, expands frontier nodes through
 * Neighbors, which filters candidates with Passable, and writes the route into path.steps. The
 * maps, frontier and path field are reused by each call, so one instance runs one search at a
 * time.
 */
using System.Collections.Generic;
using UnityEngine;

public class AStarSearchFlying {
    public Dictionary<radium.IntVec3, radium.IntVec3> cameFrom;
    public Dictionary<radium.IntVec3, int> costSoFar;

    int min_passable_height;

    FrontierQueue frontier;
    TerrainManager terrain;
    radium.IntVec3 block;
    VoxelPathFlat path;

    radium.IntVec3[] neighborCoords = new radium.IntVec3[27];

    public AStarSearchFlying (TerrainManager t) {
        this.terrain = t;

        cameFrom = new Dictionary<radium.IntVec3, radium.IntVec3>();
        costSoFar = new Dictionary<radium.IntVec3, int>();
        frontier = new FrontierQueue();

        radium.IntVec3 coord = new radium.IntVec3();
        int count = 0;
        for ( coord.x=-1; coord.x<=1; coord.x++ )
        {
            for (coord.y = -1; coord.y <= 1; coord.y++)
            {
                for (coord.z = -1; coord.z <= 1; coord.z++)
                {
                    this.neighborCoords[count] = coord;
                    count++;
                }
            }
        }
    }

    /// <summary>
    /// Manhattan distance, e.g. (0,0,0) to (2,-1,3) gives 2 + 3 + 1 = 6; it serves both as the A*
    /// estimate and to rank how near each dequeued node came to the goal.
    /// </summary>
    public static int Heuristic (radium.IntVec3 a, radium.IntVec3 b) {
        return Mathf.Abs(a.x - b.x) + Mathf.Abs(a.z - b.z) + Mathf.Abs(a.y - b.y);
    }

    public bool Passable (radium.IntVec3 pos) {
        // for now: flying only, not on surface or in ground

        this.block = new radium.IntVec3();

        if (pos.y < path.settings.minAltitude)
            return false;
        if (pos.y > path.settings.maxAltitude)
            return false;

        // check all the blocks that the path takes up
        // do it in XZ, X+1, XZ.., X-1, .. Z+1, .. Z-1, ..
        bool isSolid;
        // Every collision offset added to pos must land on a voxel whose value is not above zero;
        // a null collision array would throw here, so LoadCollision has to run before searching.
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
        for( int i=0; i<this.neighborCoords.Length; i++)
        {
            radium.IntVec3 next = pos + this.neighborCoords[i];
            if (Passable(next))
                yield return next;
        }
    }

    public void CalculatePath (PathJob path_job) {
        this.path = path_job.path;
        radium.IntVec3 start = path.start;
        radium.IntVec3 goal = path.goal;

        // Flying paths: above ground
        goal = terrain.FindClosestAirBlock(goal, 20);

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
                // A newer job for this path was queued, so the search stops, leaves path.steps as
                // they were and only releases its updatesInProgress count.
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

            // cur_search counts passable neighbours generated, not expansions, so with all 27
            // candidates open the 8000 budget lasts about 300 expansions; the path then ends at
            // the node nearest the goal.
            if (cur_search > 8000) {
                current = best_current;
                break;
            }
        }

        // A search that ran out of nodes short of the goal ends at the closest node found.
        if (current.position != goal) current = best_current;
        path.steps.Clear();
        // Walks cameFrom back from the end node; since cameFrom[start] is start, the loop stops
        // there after adding at least one predecessor, so steps always holds two or more entries,
        // with start twice when the end node is start itself.
        radium.IntVec3 current_pos = current.position;
        path.steps.Add(current_pos);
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
