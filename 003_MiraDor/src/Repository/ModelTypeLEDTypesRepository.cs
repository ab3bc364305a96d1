using MiraDor.Model;
using System.Threading.Tasks;

namespace MiraDor.Repository
{
    public class ModelTypeLEDTypesRepository : Repository<ModelTypeLEDTypes, int>
    {
        private ModelTypeLEDTypesRepository()
        {
        }
        private async Task<ModelTypeLEDTypesRepository> InitializeAsync()
        {
            await Init();
            return this;
        }

        public static Task<ModelTypeLEDTypesRepository> CreateAsync()
        {
            var ret = new ModelTypeLEDTypesRepository();
            return ret.InitializeAsync();
        }
    }
}
