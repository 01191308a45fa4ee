namespace Assets.Services.Interface
{
    /// <summary>
    /// A service made by ServiceFactory.CreateInstance.QueryFactory; Query gives the service as
    /// one of the interfaces it implements, or null.
    /// </summary>
    public interface IService
    {
        T Query<T>() where T : class;
    }
}
