using MiraDor.Model;
using System.Threading.Tasks;

namespace MiraDor.Repository
{
    public class PCBTypesRepository : Repository<PCBTypes, int>
    {
        private PCBTypesRepository()
        {
        }
        private async Task<PCBTypesRepository> InitializeAsync()
        {
            await Init();
            return this;
        }

        public static Task<PCBTypesRepository> CreateAsync()
        {
            var ret = new PCBTypesRepository();
            return ret.InitializeAsync();
        }
    }
}
