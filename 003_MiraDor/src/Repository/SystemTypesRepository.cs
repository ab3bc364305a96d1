/*
 * SystemTypes repository that can only be created through CreateAsync. CreateAsync builds an
 * instance and awaits Init, so the repository it returns is ready for queries.
 */
using MiraDor.Model;
using System.Threading.Tasks;

namespace MiraDor.Repository
{
    public class SystemTypesRepository : Repository<SystemTypes, int>
    {
        private SystemTypesRepository()
        {
        }
        private async Task<SystemTypesRepository> InitializeAsync()
        {
            await Init();
            return this;
        }

        public static Task<SystemTypesRepository> CreateAsync()
        {
            var ret = new SystemTypesRepository();
            return ret.InitializeAsync();
        }
    }
}
