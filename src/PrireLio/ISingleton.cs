namespace PrireLio
{
    /// <summary>
    /// What Singleton<T> needs of T: the setup it runs once the instance is set.
    /// </summary>
    public interface ISingleton
    {
        void OnCreate();
    }
}
