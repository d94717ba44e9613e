namespace GlobalMessage
{
    /// <summary>
    /// The same singleton reached as GlobalMessage.SingletonComponent: the statics (Instance, IsAlive)
    /// are the global SingletonComponent's, so both names give one instance per T.
    /// </summary>
    public class SingletonComponent<T> : global::SingletonComponent<T> where T : global::SingletonComponent<T>
    {
    }
}
