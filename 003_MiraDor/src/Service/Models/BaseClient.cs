/*
 * Shared base for API result models, holding the error and no-connection flags;
 * AuthenticationService.Login throws when the no-connection flag is set.
 */
using MiraDor.Interfaces;

namespace MiraDor.Service.Models
{
    public abstract class BaseClient: IClientApiModel
    {
        bool _hasErrors = false;
        public bool HasErrors { get => _hasErrors; set
            {
                _hasErrors = value;
            } }

        private bool _noconnection = false;
        public bool HasNoConnection { get => _noconnection; set
            {
                _noconnection = value;
            } }
    }
}
