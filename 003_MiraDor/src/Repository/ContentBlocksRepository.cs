using MiraDor.Model;
using System.Threading.Tasks;

namespace MiraDor.Repository
{
    public class ContentBlocksRepository : Repository<ContentBlocks, int>
    {
        private ContentBlocksRepository()
        {
        }
        private async Task<ContentBlocksRepository> InitializeAsync()
        {
            await Init();
            return this;
        }

        public static Task<ContentBlocksRepository> CreateAsync()
        {
            var ret = new ContentBlocksRepository();
            return ret.InitializeAsync();
        }
    }
}
