/*
 * Returns a new random Guid as its default 36-character hyphenated string.
 */
using System;

public static class GuidHelper
{
    public static string NewGuid()
    {
        return Guid.NewGuid().ToString();
    }
}
