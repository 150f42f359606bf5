using System.Collections.Generic;

/// <summary>
/// A list of handlers called together; a handler already in the list is not added again.
/// </summary>
public class UserDelegate
{
    public delegate void UserDelegateHandler(params object[] args);

    private List<UserDelegateHandler> calls = new List<UserDelegateHandler>();

    public void AppendCalls(UserDelegateHandler handler)
    {
        if (!calls.Contains(handler))
        {
            calls.Add(handler);
        }
    }

    public void RemoveCalls(UserDelegateHandler handler)
    {
        calls.Remove(handler);
    }

    public void ClearCalls()
    {
        calls.Clear();
    }

    /// <summary>
    /// Runs over a copy, so handlers may change the list while it runs.
    /// </summary>
    public void ExecuteCalls(params object[] args)
    {
        List<UserDelegateHandler> copy = new List<UserDelegateHandler>(calls);
        for (int i = 0; i < copy.Count; i++)
        {
            copy[i](args);
        }
    }
}
