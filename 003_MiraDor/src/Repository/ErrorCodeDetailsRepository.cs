using MiraDor.Model;
using System.Threading.Tasks;

namespace MiraDor.Repository
{
    public class ErrorCodeDetailsRepository : Repository<ErrorCodeDetails, int>
    {
        private ErrorCodeDetailsRepository()
        {
        }
        private async Task<ErrorCodeDetailsRepository> InitializeAsync()
        {
            await Init();
            return this;
        }

        public static Task<ErrorCodeDetailsRepository> CreateAsync()
        {
            var ret = new ErrorCodeDetailsRepository();
            return ret.InitializeAsync();
        }
    }
}
