using MiraDor.Model;
using System.Threading.Tasks;

namespace MiraDor.Repository
{
    public class ModelsRepository : Repository<Models, int>
    {
        private ModelsRepository()
        {
        }
        private async Task<ModelsRepository> InitializeAsync()
        {
            await Init();
            return this;
        }

        public static Task<ModelsRepository> CreateAsync()
        {
            var ret = new ModelsRepository();
            return ret.InitializeAsync();
        }
    }
}
