/*
 * Collects Put and Delete requests for models in first-in, first-out order, each tagged with the
 * model type and id. Execute hands the whole batch to the data service, which reads the requests
 * through ActionQueue.
 */
using System;
using System.Collections.Generic;

public class DataBatch
{
    private IDataService dataService;
    private Queue<DataAction> queue = new Queue<DataAction>();

    public DataBatch(IDataService dataService)
    {
        this.dataService = dataService;
    }

    public Queue<DataAction> ActionQueue
    {
        get { return queue; }
    }

    public void Put<T>(T obj) where T : Model
    {
        DataAction dataAction = new DataAction()
        {
            Type = typeof(T),
            Id = obj.Id,
            ActionType = DataActionType.Put,
            Data = obj
        };
        queue.Enqueue(dataAction);
    }

    public void Delete<T>(string id) where T : Model
    {
        DataAction dataAction = new DataAction()
        {
            Type = typeof(T),
            Id = id,
            ActionType = DataActionType.Delete
        };
        queue.Enqueue(dataAction);
    }

    public void Execute(Action onSuccess)
    {
        dataService.ExecuteDataBatch(this, onSuccess);
    }
}
