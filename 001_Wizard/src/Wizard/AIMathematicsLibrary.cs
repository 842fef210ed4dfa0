/*
 * Yields all n! orderings of items by stepping an array of positions to its next permutation, with
 * a new array each time; equal items still give separate orderings.
 */
using System.Collections.Generic;

namespace Wizard
{
    public static class AIMathematicsLibrary
    {
        /// <summary>
        /// Every ordering of items, in lexicographic order of positions; one empty ordering for no
        /// items.
        /// </summary>
        public static IEnumerable<int[]> EnumeratePermutations(List<int> items)
        {
            int n = items.Count;
            var order = new int[n];
            for (int i = 0; i < n; i++) order[i] = i;
            while (true)
            {
                var permutation = new int[n];
                for (int i = 0; i < n; i++) permutation[i] = items[order[i]];
                yield return permutation;

                // k is the rightmost position whose entry is smaller than the next one; [0,2,1]
                // gives k=0.
                int k = n - 2;
                while (k >= 0 && order[k] >= order[k + 1]) k--;
                if (k < 0) yield break;
                int l = n - 1;
                while (order[l] <= order[k]) l--;
                int swap = order[k]; order[k] = order[l]; order[l] = swap;
                // Swapping with the rightmost larger entry and reversing the tail gives the next
                // order: [0,2,1] becomes [1,0,2].
                System.Array.Reverse(order, k + 1, n - k - 1);
            }
        }
    }
}
