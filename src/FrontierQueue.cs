/*
 * Priority queue for the flat and flying searches: Enqueue appends a position with its integer
 * priority, and Dequeue scans the whole list for the smallest priority, so each removal takes time
 * linear in the queue size.
 */
using System.Collections.Generic;

using UnityEngine;

public struct AStarFlatNode {
    public radium.IntVec3 position;
    public int priority;

    public AStarFlatNode (radium.IntVec3 pos, int p) {
        position = pos;
        priority = p;
    }
}

// Note: list-based but could be replaced with other implementations
public class FrontierQueue {
    List<AStarFlatNode> elements = new List<AStarFlatNode>();

    public FrontierQueue () { }

    public int Count { get { return elements.Count; } }

    public void Enqueue (radium.IntVec3 pos, int priority) {
        elements.Add(new AStarFlatNode(pos, priority));
    }

    public AStarFlatNode Dequeue () {
        // Ties go to the earliest-added node; an empty queue throws at elements[0], so callers
        // check Count first.
        int bestIdx = 0;
        for (int i = 0; i < elements.Count; i++) {
            if (elements[i].priority < elements[bestIdx].priority) {
                bestIdx = i;
            }
        }

        AStarFlatNode bestItem = elements[bestIdx];
        elements.RemoveAt(bestIdx);

        return bestItem;
    }

    public void Clear () {
        this.elements.Clear();
    }
}
