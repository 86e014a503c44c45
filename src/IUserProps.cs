/// <summary>
/// Contract for receiving a user's prop count, passed as a string.
/// </summary>
interface IUserProps
{
    void UpdateUserProps(string count);
}
