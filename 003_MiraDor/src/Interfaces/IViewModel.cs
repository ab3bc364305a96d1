namespace MiraDor.Interfaces
{
    /// <summary>
    /// Marks the app's screen view models.
    /// </summary>
    public interface IViewModel
    {
    }
}
