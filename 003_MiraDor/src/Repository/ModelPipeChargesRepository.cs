using MiraDor.Model;
using System.Threading.Tasks;

namespace MiraDor.Repository
{
    public class ModelPipeChargesRepository : Repository<ModelPipeCharges, int>
    {
        private ModelPipeChargesRepository()
        {
        }
        private async Task<ModelPipeChargesRepository> InitializeAsync()
        {
            await Init();
            return this;
        }

        public static Task<ModelPipeChargesRepository> CreateAsync()
        {
            var ret = new ModelPipeChargesRepository();
            return ret.InitializeAsync();
        }
    }
}
