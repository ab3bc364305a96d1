using MiraDor.Model;
using System.Threading.Tasks;

namespace MiraDor.Repository
{
    public class LEDStatusDetailsRepository : Repository<LEDStatusDetails, int>
    {
        private LEDStatusDetailsRepository()
        {
        }
        private async Task<LEDStatusDetailsRepository> InitializeAsync()
        {
            await Init();
            return this;
        }

        public static Task<LEDStatusDetailsRepository> CreateAsync()
        {
            var ret = new LEDStatusDetailsRepository();
            return ret.InitializeAsync();
        }
    }
}
