using MiraDor.Model;
using System.Threading.Tasks;

namespace MiraDor.Repository
{
    public class LEDStatusRepository : Repository<LEDStatus, int>
    {
        private LEDStatusRepository()
        {
        }
        private async Task<LEDStatusRepository> InitializeAsync()
        {
            await Init();
            return this;
        }

        public static Task<LEDStatusRepository> CreateAsync()
        {
            var ret = new LEDStatusRepository();
            return ret.InitializeAsync();
        }
    }
}
