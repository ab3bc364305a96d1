using MiraDor.Model;
using System.Threading.Tasks;

namespace MiraDor.Repository
{
    public class ContentBlockDetailsRepository : Repository<ContentBlockDetails, int>
    {
        private ContentBlockDetailsRepository()
        {
        }
        private async Task<ContentBlockDetailsRepository> InitializeAsync()
        {
            await Init();
            return this;
        }

        public static Task<ContentBlockDetailsRepository> CreateAsync()
        {
            var ret = new ContentBlockDetailsRepository();
            return ret.InitializeAsync();
        }
    }
}
