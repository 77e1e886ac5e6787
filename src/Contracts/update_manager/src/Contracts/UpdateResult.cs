/*
 * Settable outcome of a search; Version and UpdateLink are set only when Status is Available.
 */
namespace SellaVia.Update.Contracts
{
    public class UpdateResult : IUpdateResult
    {
        public UpdateState Status { get; set; }
        public string Version { get; set; }
        public string UpdateLink { get; set; }
    }
}
