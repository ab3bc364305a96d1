using System.Threading.Tasks;

namespace MiraDor.Interfaces
{
    /// <summary>
    /// Platform service that removes the app's stored files and ends the app.
    /// </summary>
    public interface ICleanService
    {
        Task<bool> RemoveAll();

        void ExitApp();
    }
}
