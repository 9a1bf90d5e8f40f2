/*
 * Reads a count n and a line of n integers from the console. It then prints how many comparisons
 * each of three sorts makes on its own copy. These are a permutation-search sort (only when n is
 * below 10, otherwise -1), bubble sort (only when n is at most 100000, otherwise -1) and merge
 * sort. compareCounter is shared by all three and reset before each one, so each printed value
 * counts that sort alone.
 */
using System;
using System.Collections.Generic;

class Solution
{
    static int compareCounter;
    static void Main(string[] args)
    {
        int n = int.Parse(Console.ReadLine());
        // Fields are split on single spaces, so a double space yields an empty field that
        // int.Parse rejects.
        string[] fields = Console.ReadLine().Split(' ');
        int[] numbers = new int[n];
        for (int i = 0; i < n; i++)
        {
            numbers[i] = int.Parse(fields[i]);
        }
        compareCounter = 0;
        if (n < 10)
        {
            int[] temp = (int[])numbers.Clone();
			silly_sort(temp);
            Console.WriteLine(compareCounter);
        }
        else
        {
            Console.WriteLine(-1);
        }

        compareCounter = 0;
        if (n < 100001)
        {
            int[] temp = (int[])numbers.Clone();
			bubble_sort(temp);
            Console.WriteLine(compareCounter);
        }
        else
        {
            Console.WriteLine(-1);
        }
        compareCounter = 0;
        int[] merge = (int[])numbers.Clone();
		merge_sort(merge);
        Console.WriteLine(compareCounter);
    }
    /// <summary>
    /// Tries each element as the first one and sorts the rest recursively. It returns the first
    /// result with no descending adjacent pair, counting one comparison per pair it checks. Example
    /// [2,1]: 2 first gives [2,1] (1 comparison), then 1 first gives [1,2] (1 more), for a total of
    /// 2.
    /// </summary>
    static int[] silly_sort(int[] array)
    {
        if (array.Length < 2)
        {
            return array;
        }

        for (int unsorted = 0; unsorted < array.Length; unsorted++)
        {
            // Puts the candidate in front; the matching swap below undoes this before the next
            // candidate.
            swap(array, 0, unsorted);

            // The tail is copied before recursing, so the recursion never reorders array.
            int[] sortedTemp = new int[array.Length - 1];
            Array.Copy(array, 1, sortedTemp, 0, sortedTemp.Length);
            sortedTemp = silly_sort(sortedTemp);

            int[] temp = new int[array.Length];
            sortedTemp.CopyTo(temp, 1);
            temp[0] = array[0];

            bool found = false;
            for (int k = 0; k < temp.Length - 1; k++)
            {
                compareCounter++;
                if (temp[k] > temp[k + 1])
                {
                    found = true;
                    break;
                }
            }
            if (!found)
            {
                return temp;
            }
            swap(array, 0, unsorted);
        }
        return null;
    }

    static int[] bubble_sort(int[] array)
    {
        while (true)
        {
            // Each pass costs n-1 comparisons; already sorted input stops after one pass.
            bool swapped = false;
            for (int i = 0; i < array.Length - 1; i++)
            {
                compareCounter++;
                if (array[i] > array[i + 1])
                {
                    swap(array, i, i + 1);
                    swapped = true;
                }
            }
            // A pass with no swaps ends the sort. For example, [3,1,2] needs two passes of 2
            // comparisons, for 4 in total.
            if (!swapped)
            {
                return array;
            }
        }
    }

    /// <summary>
    /// Sorts the left half (length/2) and the right remainder recursively, then merges them back
    /// into array in place. Merging [1,2] with [3,4] costs 2 comparisons.
    /// </summary>
    static int[] merge_sort(int[] array)
    {
        int l = array.Length;
        int middle = l / 2;
        if (l < 2)
        {
            return array;
        }
        int[] left = new int[middle];

        for (int i = 0; i < middle; i++)
        {
            left[i] = array[i];
        }
        int[] right = new int[l - middle];
        for (int i = middle; i < l; i++)
        {
            right[i - middle] = array[i];
        }
        left = merge_sort(left);
        right = merge_sort(right);
        int a = 0;
        int b = 0;
        int counter = 0;
        while (a < left.Length && b < right.Length)
        {
            compareCounter++;
            // Strict < means the right element is taken first on equal values.
            if (left[a] < right[b])
            {
                array[counter] = left[a];
                counter++;
                a++;
            }
            else
            {
                array[counter] = right[b];
                counter++;
                b++;
            }
        }

        // Whichever half still has elements is copied with no comparisons.
        if (a == left.Length)
        {
            for (int i = b; i < right.Length; i++)
            {
                array[counter] = right[i];
                counter++;
            }
        }
        else
        {
            for (int i = a; i < left.Length; i++)
            {
                array[counter] = left[i];
                counter++;
            }
        }
        return array;
    }

    static void swap(int[] x, int a, int b)
    {
        int temp = x[a];
        x[a] = x[b];
        x[b] = temp;
    }
}
