using MiraDor.Model;
using System.Threading.Tasks;

namespace MiraDor.Repository
{
    public class LEDTypesRepository : Repository<LEDTypes, int>
    {
        private LEDTypesRepository()
        {
        }
        private async Task<LEDTypesRepository> InitializeAsync()
        {
            await Init();
            return this;
        }

        public static Task<LEDTypesRepository> CreateAsync()
        {
            var ret = new LEDTypesRepository();
            return ret.InitializeAsync();
        }
    }
}
