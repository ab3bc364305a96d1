using MiraDor.Model;
using System.Threading.Tasks;

namespace MiraDor.Repository
{
    public class ModelTypeDetailsRepository : Repository<ModelTypeDetails, int>
    {
        private ModelTypeDetailsRepository()
        {
        }
        private async Task<ModelTypeDetailsRepository> InitializeAsync()
        {
            await Init();
            return this;
        }

        public static Task<ModelTypeDetailsRepository> CreateAsync()
        {
            var ret = new ModelTypeDetailsRepository();
            return ret.InitializeAsync();
        }
    }
}
