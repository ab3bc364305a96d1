using MiraDor.Model;
using System.Threading.Tasks;

namespace MiraDor.Repository
{
    public class PipeSizesRepository : Repository<PipeSizes, int>
    {
        private PipeSizesRepository()
        {
        }
        private async Task<PipeSizesRepository> InitializeAsync()
        {
            await Init();
            return this;
        }

        public static Task<PipeSizesRepository> CreateAsync()
        {
            var ret = new PipeSizesRepository();
            return ret.InitializeAsync();
        }
    }
}
