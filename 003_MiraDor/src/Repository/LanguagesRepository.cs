using MiraDor.Model;
using System.Threading.Tasks;

namespace MiraDor.Repository
{
    public class LanguagesRepository : Repository<Languages, int>
    {
        private LanguagesRepository()
        {
        }
        private async Task<LanguagesRepository> InitializeAsync()
        {
            await Init();
            return this;
        }

        public static Task<LanguagesRepository> CreateAsync()
        {
            var ret = new LanguagesRepository();
            return ret.InitializeAsync();
        }
    }
}
