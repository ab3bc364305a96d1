/*
 * Settings repository that can only be created through CreateAsync. CreateAsync builds an instance
 * and awaits Init, so the repository it returns already has its connection and table.
 */
using MiraDor.Model;
using System.Threading.Tasks;

namespace MiraDor.Repository
{
    public class SettingsRepository : Repository<Settings, int>
    {
        private SettingsRepository()
        {
        }
        private async Task<SettingsRepository> InitializeAsync()
        {
            await Init();
            return this;
        }

        public static Task<SettingsRepository> CreateAsync()
        {
            var ret = new SettingsRepository();
            return ret.InitializeAsync();
        }
    }
}
