namespace SellaVia.Update.Contracts
{
    /// <summary>
    /// The outcome of an update search
    /// </summary>
    public interface IUpdateResult
    {
        /// <summary>
        /// Version and UpdateLink are filled only when Status is Available, otherwise they stay
        /// null.
        /// </summary>
        UpdateState Status { get; }

        /// <summary>
        /// Newest version provided by the update service
        /// </summary>
        string Version { get; }

        /// <summary>
        /// The link for downloading the update
        /// </summary>
        string UpdateLink { get; }
    }
}
