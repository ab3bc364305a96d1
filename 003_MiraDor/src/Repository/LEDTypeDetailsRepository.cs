using MiraDor.Model;
using System.Threading.Tasks;

namespace MiraDor.Repository
{
    public class LEDTypeDetailsRepository : Repository<LEDTypeDetails, int>
    {
        private LEDTypeDetailsRepository()
        {
        }
        private async Task<LEDTypeDetailsRepository> InitializeAsync()
        {
            await Init();
            return this;
        }

        public static Task<LEDTypeDetailsRepository> CreateAsync()
        {
            var ret = new LEDTypeDetailsRepository();
            return ret.InitializeAsync();
        }
    }
}
