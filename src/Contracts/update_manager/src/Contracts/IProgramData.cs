namespace SellaVia.Update.Contracts
{
    /// <summary>
    /// The name and installed version of the application to be checked
    /// </summary>
    public interface IProgramData
    {
        string Name { get; set; }
        /// <summary>
        /// Each part must parse as an integer; Build and Revision may be -1 and then count as 0.
        /// </summary>
        string MajorRelease { get; set; }
        string MinorRelease { get; set; }
        string Build { get; set; }
        string Revision { get; set; }
    }
}
