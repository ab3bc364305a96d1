using MiraDor.Model;
using System.Threading.Tasks;

namespace MiraDor.Repository
{
    public class ModelRangesRepository : Repository<ModelRanges, int>
    {
        private ModelRangesRepository()
        {
        }
        private async Task<ModelRangesRepository> InitializeAsync()
        {
            await Init();
            return this;
        }

        public static Task<ModelRangesRepository> CreateAsync()
        {
            var ret = new ModelRangesRepository();
            return ret.InitializeAsync();
        }
    }
}
