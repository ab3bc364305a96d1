/*
 * Plain property bag holding a version number and five TAC strings: text, header, accept, decline
 * and syncing.
 */
namespace MiraDor
{
    public class TACHelper
    {
        public string VersionNumber { get; set; }
        public string TACText { get; set; }
        public string TACHeader { get; set; }
        public string TACAcceptText { get; set; }
        public string TACDeclineText { get; set; }
        public string TACSyncingText { get; set; }
    }
}
