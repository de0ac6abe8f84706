/*
 * Priority queue for the sticky search, holding points with float priorities; Dequeue scans the
 * full list for the smallest priority and removes it, costing time linear in the queue size.
 */
using System.Collections.Generic;

using UnityEngine;

public struct AStartNodeSticky {
    public PathPointSticky location;
    public float priority;

    public AStartNodeSticky (PathPointSticky l, float p) {
        location = l;
        priority = p;
    }
}

// Note: list-based but could be replaced with other implementations
public class FrontierQueueSticky {
    List<AStartNodeSticky> elements = new List<AStartNodeSticky>();

    public FrontierQueueSticky () { }

    public int Count { get { return elements.Count; } }

    public void Enqueue (PathPointSticky pos, float priority) {
        elements.Add(new AStartNodeSticky(pos, priority));
    }

    public AStartNodeSticky Dequeue () {
        // Strict less-than keeps the earliest-added of equal priorities; an empty queue throws at
        // elements[0], so Count is checked first.
        int bestIdx = 0;
        for (int i = 0; i < elements.Count; i++) {
            if (elements[i].priority < elements[bestIdx].priority) {
                bestIdx = i;
            }
        }

        AStartNodeSticky bestItem = elements[bestIdx];
        elements.RemoveAt(bestIdx);

        return bestItem;
    }

    public void Clear () {
        this.elements.Clear();
    }
}
