/*
 * Describes one queued storage operation: model type, id, operation kind, payload and completion
 * callback.
 */
using System;

public class DataAction
{
    public DataAction()
    {
    }

    public Type Type { get; set; }

    public string Id { get; set; }

    public DataActionType ActionType { get; set; }

    public System.Object Data { get; set; }

    public Action OnSuccess { get; set; }

    public bool IsPutNew { get; set; }
}
