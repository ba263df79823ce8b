using System;

/// <summary>
/// EventArguments passed to subscribers: whether the operation (a download) succeeded.
/// </summary>
public class SuccessArgs : EventArgs
{
    public bool Success;

    public SuccessArgs(bool success)
    {
        this.Success = success;
    }
}
