using MiraDor.Model;
using System.Threading.Tasks;

namespace MiraDor.Repository
{
    public class ModelTypesRepository : Repository<ModelTypes, int>
    {
        private ModelTypesRepository()
        {
        }
        private async Task<ModelTypesRepository> InitializeAsync()
        {
            await Init();
            return this;
        }

        public static Task<ModelTypesRepository> CreateAsync()
        {
            var ret = new ModelTypesRepository();
            return ret.InitializeAsync();
        }
    }
}
