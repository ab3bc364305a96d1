using MiraDor.Model;
using System.Threading.Tasks;

namespace MiraDor.Repository
{
    public class ErrorCodesRepository : Repository<ErrorCodes, int>
    {
        private ErrorCodesRepository()
        {
        }
        private async Task<ErrorCodesRepository> InitializeAsync()
        {
            await Init();
            return this;
        }

        public static Task<ErrorCodesRepository> CreateAsync()
        {
            var ret = new ErrorCodesRepository();
            return ret.InitializeAsync();
        }
    }
}
