using System;

public class UserDataService : Service<UserDataService>
{
    private const string UserInfoId = "User";

    private IDataService _dataService = Service<LocalDataService>.Instance;

    public UserDataService()
    {
        _dataService.Register<UserInfo>(DataCacheType.Memory);
    }

    /// <summary>
    /// The stored record, or a new one with zero coins and levels that is stored on its first put.
    /// </summary>
    public UserInfo GetUserInfo()
    {
        UserInfo userInfo = _dataService.Get<UserInfo>(UserInfoId);
        if (userInfo == null)
        {
            userInfo = new UserInfo { Id = UserInfoId };
        }
        return userInfo;
    }

    public void PutUserInfo(UserInfo userInfo, Action onSuccess)
    {
        DataBatch dataBatch = new DataBatch(_dataService);
        dataBatch.Put(userInfo);
        dataBatch.Execute(onSuccess);
    }

    public void IncreaseCoin(int amount, Action onSuccess)
    {
        UserInfo userInfo = GetUserInfo();
        userInfo.Coin += amount;
        PutUserInfo(userInfo, onSuccess);
    }
}
