using MiraDor.Model;
using System.Threading.Tasks;

namespace MiraDor.Repository
{
    public class ErrorCodeIdentifiersRepository : Repository<ErrorCodeIdentifiers, int>
    {
        private ErrorCodeIdentifiersRepository()
        {
        }
        private async Task<ErrorCodeIdentifiersRepository> InitializeAsync()
        {
            await Init();
            return this;
        }

        public static Task<ErrorCodeIdentifiersRepository> CreateAsync()
        {
            var ret = new ErrorCodeIdentifiersRepository();
            return ret.InitializeAsync();
        }
    }
}
