using MiraDor.Model;
using System.Threading.Tasks;

namespace MiraDor.Repository
{
    public class ModelRangeCalculationFactorsRepository : Repository<ModelRangeCalculationFactors, int>
    {
        private ModelRangeCalculationFactorsRepository()
        {
        }
        private async Task<ModelRangeCalculationFactorsRepository> InitializeAsync()
        {
            await Init();
            return this;
        }

        public static Task<ModelRangeCalculationFactorsRepository> CreateAsync()
        {
            var ret = new ModelRangeCalculationFactorsRepository();
            return ret.InitializeAsync();
        }
    }
}
