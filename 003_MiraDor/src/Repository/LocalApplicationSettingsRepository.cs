using MiraDor.Model;
using System.Threading.Tasks;

namespace MiraDor.Repository
{
    public class LocalApplicationSettingsRepository : Repository<LocalApplicationSettings, int>
    {
        private LocalApplicationSettingsRepository()
        {
        }
        private async Task<LocalApplicationSettingsRepository> InitializeAsync()
        {
            await Init();
            return this;
        }

        public static Task<LocalApplicationSettingsRepository> CreateAsync()
        {
            var ret = new LocalApplicationSettingsRepository();
            return ret.InitializeAsync();
        }
    }
}
