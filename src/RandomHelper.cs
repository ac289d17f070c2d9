using System;
using System.Collections.Generic;

/// <summary>
/// Bộ các hàm support cho việc ngẫu nhiên giá trị 
/// </summary>
public static class RandomHelper
{
    private static readonly Random random = new Random();

    /// <summary>
    /// Trộn mảng lên
    /// </summary>
    public static void Shuffle<T>(List<T> list)
    {
        if (list.Count > 1)
        {
            // Fisher–Yates: each position swaps with a random one at or before it, so every order
            // is equally likely.
            for (int i = list.Count - 1; i > 0; i--)
            {
                int k = random.Next(i + 1);
                T value = list[i];
                list[i] = list[k];
                list[k] = value;
            }
        }
    }

    /// <summary>
    /// Roll dựa vào trọng số của giá trị truyền vào
    /// </summary>
    public static int Random(params int[] values)
    {
        int total = 0;
        int count = values.Length;
        for (int i = 0; i < count; i++)
        {
            total += values[i];
        }
        // Example: weights 1,3 give a total of 4; a roll of 0 picks 0 and rolls 1 to 3 pick 1.
        int rand = RandInt(0, total);

        for (int i = 0; i < count; i++)
        {
            int value = values[i];
            if (rand < value)
            {
                return i;
            }

            rand -= value;
        }
        // Reached only when the total is zero or below, so all-zero weights always return 0.
        return 0;
    }

    /// <summary>
    /// Trả về giá trị gần đúng của min và max
    /// </summary>
    public static float RandFloat(float min, float max)
    {
        var range = max - min;
        return (float)(min + random.NextDouble() * range);
    }

    /// <summary>
    /// Trả về giá trị chính xác từ min - max
    /// </summary>
    public static int RandInt(int min, int max)
    {
        // max is exclusive: RandInt(0, 3) returns 0, 1 or 2. Throws if min is greater than max.
        return random.Next(min, max);
    }

    public static int RandInt(int max)
    {
        return RandInt(0, max);
    }
}
