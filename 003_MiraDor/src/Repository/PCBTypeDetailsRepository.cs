using MiraDor.Model;
using System.Threading.Tasks;

namespace MiraDor.Repository
{
    public class PCBTypeDetailsRepository : Repository<PCBTypeDetails, int>
    {
        private PCBTypeDetailsRepository()
        {
        }
        private async Task<PCBTypeDetailsRepository> InitializeAsync()
        {
            await Init();
            return this;
        }

        public static Task<PCBTypeDetailsRepository> CreateAsync()
        {
            var ret = new PCBTypeDetailsRepository();
            return ret.InitializeAsync();
        }
    }
}
