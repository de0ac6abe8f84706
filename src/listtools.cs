/*
 * Adds an in-place Fisher–Yates shuffle to List<T>, seeded so that the same seed and list always
 * give the same order.
 */
using System;
using System.Collections.Generic;

public static class ListTools
{

    public static void Shuffle<T>(this List<T> list, int seed)
    {
        int n = list.Count;            
        Random rng = new Random(seed); 

        // A list with zero or one element is left unchanged.
        while (n > 1)
        {
            int k = (rng.Next(0, n) % n);
            --n;
            T temp = list[k];
            list[k] = list[n];
            list[n] = temp;
        }
    }
}
