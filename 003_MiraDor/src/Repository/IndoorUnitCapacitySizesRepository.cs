using MiraDor.Model;
using System.Threading.Tasks;

namespace MiraDor.Repository
{
    public class IndoorUnitCapacitySizesRepository : Repository<IndoorUnitCapacitySizes, int>
    {
        private IndoorUnitCapacitySizesRepository()
        {
        }
        private async Task<IndoorUnitCapacitySizesRepository> InitializeAsync()
        {
            await Init();
            return this;
        }

        public static Task<IndoorUnitCapacitySizesRepository> CreateAsync()
        {
            var ret = new IndoorUnitCapacitySizesRepository();
            return ret.InitializeAsync();
        }
    }
}
