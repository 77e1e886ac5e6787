namespace SellaVia.Update.Contracts
{
    public enum UpdateState
    {
        /// <summary>
        /// The search has started, the result follows with SearchCompleted
        /// </summary>
        Searching,
        /// <summary>
        /// The only state that carries Version and UpdateLink.
        /// </summary>
        Available,
        UpToDate,
        ServerError,
        SearchCanceled
    }
}
