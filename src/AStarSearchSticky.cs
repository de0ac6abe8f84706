using System.Collections.Generic;
using UnityEngine;

public class AStarSearchSticky
{
    public Dictionary<PathPointSticky, PathPointSticky> cameFrom;
    public Dictionary<PathPointSticky, float> costSoFar;

    FrontierQueueSticky frontier;
    TerrainManager terrain;

    VoxelPathSticky path;
    radium.IntVec3 block;

    bool[] neighbor_solidity = new bool[4];
    bool[] neighbor_solidity_up = new bool[4];
    /// <summary>
    /// For each face, the four faces perpendicular to it, in index order.
    /// </summary>
    OrientationOffset[,] orthogonal_offsets = new OrientationOffset[6, 4];

    public AStarSearchSticky(TerrainManager t)
    {
        this.terrain = t;

        cameFrom = new Dictionary<PathPointSticky, PathPointSticky>();
        costSoFar = new Dictionary<PathPointSticky, float>();
        frontier = new FrontierQueueSticky();

        // Calculate the orthogonal offsets
        for (int i = 0; i < 6; i++)
        {
            // Faces come in opposite pairs (0,1), (2,3), (4,5), so the opposite is found by
            // flipping the low bit.
            int opp = (i % 2 == 0) ? i + 1 : i - 1;
            int index = 0;
            for (int j = 0; j < 6; j++)
            {
                if (j == i || j == opp)
                    continue;

                this.orthogonal_offsets[i, index] = new OrientationOffset(ORIENTATIONS[j], (byte)j);
                index++;
            }
        }
    }

    /// <summary>
    /// Index order doubles as the orientation byte and must match the normals in VoxelPathSticky.
    /// </summary>
    public static readonly radium.IntVec3[] ORIENTATIONS = { new radium.IntVec3(1,0,0), // RIGHT
        new radium.IntVec3(-1,0,0), // LEFT
        new radium.IntVec3(0,1,0), // UP
        new radium.IntVec3(0,-1,0), // DOWN
        new radium.IntVec3(0,0,1), // FORWARD,
        new radium.IntVec3(0,0,-1)}; // BACK

    /// <summary>
    /// Squared distance from the face point half a block out to the goal; it grows quadratically,
    /// so search leans greedy far from the goal.
    /// </summary>
    public static float Heuristic(radium.IntVec3 a, int orientation, radium.IntVec3 b)
    {
        // Establish "centroind" of current block, with orientation
        
        return (a.AsVector3() + 0.5f*ORIENTATIONS[orientation].AsVector3() - b.AsVector3()).sqrMagnitude;
    }

    public IEnumerable<PathPointSticky> Neighbors(PathPointSticky origin)
    {
        PathPointSticky neighbor = new PathPointSticky();

        // Special case: in air
        if (this.terrain.GetWorldVoxel(origin.pos) == 0)
        {
            neighbor.pos = origin.pos + ORIENTATIONS[(int)WorldHelper.Orientation.BOTTOM];
            neighbor.orientation = (byte)WorldHelper.Orientation.TOP;
            yield return neighbor;
            yield break;
        }

        radium.IntVec3 block = new radium.IntVec3();
        radium.IntVec3 side_offset = new radium.IntVec3();
        for (int i = 0; i < 4; i++)
        {
            side_offset = this.orthogonal_offsets[(int)origin.orientation, i].offset;
            // Might be optimized in-line
            block = origin.pos + side_offset;
            // Solid flags for the four side blocks, and for the blocks beside the cell on the
            // facing side.
            this.neighbor_solidity[i] = (this.terrain.GetWorldVoxel(block) > 0)? true: false;
            // Might be able to be optimized in line
            block = origin.pos + ORIENTATIONS[(int)origin.orientation] + side_offset;
            this.neighbor_solidity_up[i] = (this.terrain.GetWorldVoxel(block) > 0) ? true : false;
        }


        // Type 1: turn on to another block's [Starting] centroid (90 degrees)
        for (int i = 0; i < 4; i++)
        {
            // We need an open spot to transition too
            if (this.neighbor_solidity[i] || this.neighbor_solidity_up[i])
                continue;

            neighbor.pos = origin.pos; // no change
            neighbor.orientation = this.orthogonal_offsets[(int)origin.orientation, i].orientation;
            if (Passable(neighbor))
                yield return neighbor;
        }
        // Type 2: turn to another block's [next] centroid (90 degrees)
        for( int i=0; i<4; i++)
        {
            // We must have a block to transition to
            if (!this.neighbor_solidity[i] || this.neighbor_solidity_up[i])
                continue;

            neighbor.pos = origin.pos + this.orthogonal_offsets[(int)origin.orientation, i].offset;
            neighbor.orientation = origin.orientation; // retains its old orientation
            if (Passable(neighbor))
                yield return neighbor;
        }

        // Up only if there's a block there

        // Type 3: follow the face we're currently on
        block = origin.pos + ORIENTATIONS[(int)origin.orientation];
        for (int i=0; i<4; i++)
        {
            // A blocking wall ahead makes the walker climb onto it, its face now pointing back
            // toward this block.
            if (!this.neighbor_solidity_up[i]) // must have a block
                continue;


            neighbor.pos = block + this.orthogonal_offsets[(int)origin.orientation, i].offset;
            // In body, the plane switches
            // AND normal now is opposite of what's on the block at pos
            // Get the orthogonal axis, then opposite it
            int ortho_off = this.orthogonal_offsets[(int)origin.orientation, i].orientation;
            // Flipping the low bit gives the opposite face, e.g. 4 (forward) becomes 5 (back).
            neighbor.orientation = (ortho_off % 2 == 0)? (byte)(ortho_off+1): (byte)(ortho_off-1);
            if (Passable(neighbor))
                yield return neighbor;
        }
        

    }

    public bool Passable(PathPointSticky p)
    {
        // Only the altitude range is checked; the collision volume plays no part on surfaces.
        if (p.pos.y < this.path.settings.minAltitude)
            return false;

        if (p.pos.y > this.path.settings.maxAltitude)
            return false;


        // surface doesn't have other collision requirements
        return true;
    }

    public void CalculatePath(PathJob path_job)
    {
        this.path = path_job.path_sticky;
        PathPointSticky start = path.start;
        radium.IntVec3 goal = path.goal;

        // Goal is moved to the nearest surface block within 20; reaching it on any face counts as
        // arrival.
        goal = terrain.FindClosestSurfaceBlock(goal, 20);

        cameFrom.Clear();
        costSoFar.Clear();

        frontier.Clear();
        int cur_search = 0;
        frontier.Enqueue(start, 0);
        cameFrom[start] = start;
        costSoFar[start] = 0;

        AStartNodeSticky current = new AStartNodeSticky(start, 0);
        AStartNodeSticky best_current = current;
        float best_current_heur = float.PositiveInfinity;
        while (frontier.Count > 0)
        {
            // Break if stale
            if(path_job.update_id < path.latest_update_id)
            {
                path.updatesInProgress--;
                return;
            }

            current = frontier.Dequeue();

            if (current.location.pos == goal)
                break;

            float current_dist = Heuristic(current.location.pos,current.location.orientation, goal);
            if (current_dist < best_current_heur)
            {
                best_current = current;
                best_current_heur = current_dist;
            }

            // Have to skip already visited locations
            foreach (PathPointSticky next in Neighbors(current.location))
            {
                cur_search++;

                // Steps onto any face other than the top cost 1.25, so routes prefer walking on
                // tops.
                float new_cost = (next.orientation == (int)WorldHelper.Orientation.TOP) ? 1 : (1.25f);
                new_cost += costSoFar[current.location];

                if (!costSoFar.ContainsKey(next) || new_cost < costSoFar[next])
                {
                    costSoFar[next] = new_cost;
                    current_dist = Heuristic(next.pos, next.orientation, goal);
                    float priority = new_cost + current_dist;
                    frontier.Enqueue(next, priority);
                    cameFrom[next] = current.location;
                }
            }

            // Capped at 5000 neighbour checks, then it falls back to the closest node.
            if (cur_search > 5000)
            {
                current = best_current;
                break;
            }
        }

        // A search that ran out of nodes short of the goal ends at the closest node found.
        if (current.location.pos != goal) current = best_current;
        path.steps.Clear();
        PathPointSticky current_pos = current.location;
        path.steps.Add(current_pos);
        while (true)
        {
            current_pos = cameFrom[current_pos];

            path.steps.Add(current_pos);

            // The walk back stops on the start position alone, whatever its orientation.
            if (current_pos.pos == start.pos)
                break;
        }

        // need to reverse to go start -> finish
        path.steps.Reverse();

        path.updatesInProgress--;
        path.num_steps = path.steps.Count;
    }
}
