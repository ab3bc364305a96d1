using MiraDor.Model;
using System.Threading.Tasks;

namespace MiraDor.Repository
{
    public class ModelTypePCBTypesRepository : Repository<ModelTypePCBTypes, int>
    {
        private ModelTypePCBTypesRepository()
        {
        }
        private async Task<ModelTypePCBTypesRepository> InitializeAsync()
        {
            await Init();
            return this;
        }

        public static Task<ModelTypePCBTypesRepository> CreateAsync()
        {
            var ret = new ModelTypePCBTypesRepository();
            return ret.InitializeAsync();
        }
    }
}
