/// <summary>
/// Wraps a user-search result. Initizalize sets a fresh detail whose user is still null.
/// </summary>
public class SearchUserInfo : HeaderData
{
    public SearchUserInfoDetail data;
    public void Initizalize()
    { 
      data = new SearchUserInfoDetail();
    }
}

public class SearchUserInfoDetail
{
    public UserFriend user;
}
