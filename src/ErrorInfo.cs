/*
 * Pairs a data action with an exception.
 */
using System;

public class ErrorInfo
{
    public ErrorInfo()
    {
    }

    public DataAction DataAction { get; set; }

    public Exception Exception { get; set; }
}
